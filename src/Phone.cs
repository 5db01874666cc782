/*
 * Rings a phone after a random delay, lets the player answer it through the Interactable, and pays
 * a wage after a short talk. ResetPhoneCall rolls the next ring time and hides the interaction.
 * Update counts down to the ring and stops an unanswered ring after 20 s. After 9 s of talk it
 * adds 10 wage money and resets. PickupCall only works while the phone is ringing.
 */
using UnityEngine;

public class Phone : MonoBehaviour
{
    public AudioSource sfx_Call;
    public AudioSource sfx_Talk;

    [MinMaxSlider(120, 400)] public Vector2 minMaxTimer;

    bool starting;
    bool oneTime;
    bool finished;
    bool calling;
    float _currTimeToFinishCall;

    float _timeToRing;
    float _timetoFinishCall;

    Interactable interactable;

    private void Start()
    {
        interactable = GetComponent<Interactable>();
        ResetPhoneCall();
    }

    void ResetPhoneCall()
    {
        _timeToRing = Random.Range(minMaxTimer.x, minMaxTimer.y);
        _timetoFinishCall = 20;

        oneTime = false;
        starting = false;
        finished = false;

        interactable.interactHint = "";
        interactable.canClickInteract = false;
        interactable.canInteract = false;
    }

    void Update()
    {
        if (finished)
            return;

        _timeToRing -= Time.deltaTime;
        if (_timeToRing <= 0)
        {
            // Setting the timer to 9999 parks it, so the ring doesn't fire again until
            // ResetPhoneCall rolls a new delay.
            _timeToRing = 9999;
            sfx_Call.Play();
            calling = true;

            interactable.interactHint = "Answer Phone";
            interactable.canClickInteract = true;
            interactable.canInteract = true;

            // The ring is reported to PlayerMental as a sound of intensity 60 at the phone;
            // answering it later reports 35.
            PlayerMental.instance.AddSoundIntensity(transform.position, 60);
        }

        if (calling)
        {
            _timetoFinishCall -= Time.deltaTime;
            if (_timetoFinishCall <= 0)
            {
                sfx_Call.Stop();
                calling = false;

                ResetPhoneCall();
            }
        }

        if (starting)
        {
            _currTimeToFinishCall += Time.deltaTime;
            if (_currTimeToFinishCall >= 9f)
            {
                finished = true;

                HouseManager.instance.AddWageMoney(10);
                ResetPhoneCall();
            }
        }
    }

    public void PickupCall()
    {
        // oneTime blocks a second answer until ResetPhoneCall clears it.
        if (oneTime)
            return;

        if (!calling)
            return;

        interactable.ResetCrosshairHint();

        interactable.interactHint = "";
        interactable.canClickInteract = false;
        interactable.canInteract = false;

        _timeToRing = 9999;
        oneTime = true;

        starting = true;

        sfx_Call.Stop();
        calling = false;
        sfx_Talk.Play();

        PlayerMental.instance.AddSoundIntensity(transform.position, 35);
    }
}
