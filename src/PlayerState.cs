/*
 * Shows one timed status effect. SetupState stores the index and info, shows the icon and fires
 * onUseEvent. Update counts down and refreshes the text. At zero it fires onFinishEvent, clears
 * the slot in PlayerStates and destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class PlayerState : MonoBehaviour
{
    public int stateIndex;
    public float durationEffect;

    // References
    public Image stateIconImage;
    public TextMeshProUGUI durationText;

    PlayerStateInfo playerStateInfo;

    private void Start()
    {
    }

    public void SetupState(int _stateIndex, PlayerStateInfo _playerStateInfo, float _duration)
    {
        stateIndex = _stateIndex;
        playerStateInfo = _playerStateInfo;
        stateIconImage.sprite = playerStateInfo.stateIcon;
        durationEffect = _duration;
        // The use event fires once here, at setup, and the finish event fires once when the
        // countdown ends.
        playerStateInfo.onUseEvent.Invoke();
    }

    void Update()
    {
        durationEffect -= Time.deltaTime;

        if(durationEffect <= 0)
        {
            playerStateInfo.onFinishEvent.Invoke();
            // Remove from list
            PlayerStates.instance.RemoveState(stateIndex);

            // Destroy
            Destroy(gameObject);
        }
        // Still runs on the expiry frame, because Destroy only takes effect after this frame.
        UpdateDurationText(durationEffect);
    }

    void UpdateDurationText(float _duration)
    {
        // Formatting examples: 0.46 shows "0.5s", 12.3 shows "12s", and 130 shows "2min".
        if (_duration < 1)
        {
            durationText.text = _duration.ToString("F1") + "s";
        }
        else if (_duration >= 1 && _duration < 60)
        {
            durationText.text = _duration.ToString("F0") + "s";
        }
        else if (_duration >= 60)
        {
            durationText.text = (_duration / 60).ToString("F0") + "min";
        }
    }
}
