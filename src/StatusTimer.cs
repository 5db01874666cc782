/*
 * One on-screen countdown for an active effect. SetupInfo stores its StatusInfo and ItemInfo,
 * fires the on event and sets the time. StatusManager.AddEffect may later extend it through
 * AddTimeToDestroy. For Duration effects, Update counts down, shows the time left and at zero
 * removes itself and the effect's power.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

public class StatusTimer : MonoBehaviour
{
    public ItemInfo itemInfo;

    public float timeToDestroy;

    public StatusInfo statusInfo;

    public TextMeshProUGUI durationText;

    public Image iconSprite;
    
    GameObject gameObjectEffect;

    void Update()
    {
        // Clicks-type effects are not counted down here.
        if (statusInfo.statusType == StatusInfo.StatusType.Duration)
        {
            timeToDestroy -= Time.deltaTime;

            if (timeToDestroy <= 0)
            {
                // Destroy is deferred, so the rest of this frame's Update still runs, including
                // the text update below.
                Destroy(gameObject);

                // Remove this effect from list
                StatusManager.instance.RemoveEffect(this);

                // Call off event
                statusInfo.onStatusOffEvent.Invoke();

                // Extra effect
                if (statusInfo.spawnGameObjectEffect)
                {
                    Destroy(gameObjectEffect);
                }
            }

            // Set text
            // If duration is more than one minute
            if (timeToDestroy >= 60)
            {
                // The cast applies before the division, so minutes are truncated: 150.7 s shows
                // "2m".
                int durationMinutes = (int)timeToDestroy / 60;
                durationText.text = durationMinutes.ToString() + "m";
            }
            else if (timeToDestroy < 60 && timeToDestroy > 1)
            {
                // e.g. 12.6 s shows "13"; at or below 1 s one decimal is shown, e.g. "0.4".
                durationText.text = timeToDestroy.ToString("F0");
            }
            else
            {
                durationText.text = timeToDestroy.ToString("F1");
            }
        }
    }

    public void SetupInfo(StatusInfo _statusInfo, ItemInfo _itemInfo, Sprite _iconSprite, float _duration)
    {
        statusInfo = _statusInfo;
        itemInfo = _itemInfo;

        iconSprite.sprite = _iconSprite;

        timeToDestroy = _duration;

        // Call up event
        statusInfo.onStatusOnEvent.Invoke();

        // Extra effect
        if (statusInfo.spawnGameObjectEffect)
        {
            // Parented to the player garden at local origin so it follows it; it is destroyed
            // again on expiry.
            gameObjectEffect = Instantiate(statusInfo.gameobjectEffect, PlayerGarden.instance.transform);
            gameObjectEffect.transform.localPosition = new Vector3(0, 0, 0);
        }

        // Change color duration text if reset durration is disable
        durationText.color = (_itemInfo.resetDurationUponEat) ? Color.white : Color.yellow;
    }

    public void AddTimeToDestroy(bool _resetDurationUponEat, float _duration)
    {
        // Reset mode never shortens: with 20 s left and 60 s given the timer becomes 60, and with
        // 90 s left it stays 90. Additive mode sums and caps at 3600 s, e.g. 3500 + 300 gives
        // 3600.
        if (_resetDurationUponEat)
        {
            if (timeToDestroy < _duration)
            {
                timeToDestroy = _duration;
            }
        }
        else
        {
            timeToDestroy += _duration;

            if (timeToDestroy > 60 * 60)   // Maximun is 60m
            {
                timeToDestroy = 60 * 60;   // Maximun is 60m
            }
        }
    }
}
