/*
 * Lets the player clean up a trash object by holding an interaction for maxTimeToClean seconds.
 * TryClean(true) starts cleaning and zooms the camera. Update then adds up time, fills the
 * crosshair, and every 0.7 to 1.5 seconds plays a paper sound and reports noise within
 * radiusToSound. TryClean(false) cancels and discards progress. When time reaches the limit, the
 * player is released, money is added as wage and the object is destroyed.
 */
using UnityEngine;

public class Trash : MonoBehaviour
{
    public float maxTimeToClean = 5;
    private float currTimeTotal;
    public float radiusToSound = 20;
    public int money = 5;
    private bool isCleaning;

    public PlaySoundFromArray sfx_papers;
    /// <summary>
    /// Starts at 0, so the first sound plays on the first cleaning frame.
    /// </summary>
    float timeToDoSound;
    Interactable interactable;


    // Start is called before the first frame update
    void Start()
    {
        interactable = GetComponent<Interactable>();
        currTimeTotal = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (isCleaning)
        {
            timeToDoSound -= Time.deltaTime;
            if (timeToDoSound <= 0)
            {
                timeToDoSound = Random.Range(0.7f,1.5f);
                PlayerMental.instance.AddSoundIntensity(transform.position, radiusToSound);
                sfx_papers.DoSound();
            }

            currTimeTotal += Time.deltaTime;
            // Fill is a fraction of the total. Example: 2.5 of 5 seconds gives 0.5.
            PlayerInteract.instance.SetCrosshairFill(currTimeTotal / maxTimeToClean);

            if (currTimeTotal >= maxTimeToClean)
            {
                PlayerInteract.instance.SetCrosshairFill(0);
                PlayerInteract.instance.SetCameraZoom(1, 10);
                PlayerMovement.instance.inActivity = false;
                HouseManager.instance.AddWageMoney(money);
                interactable.ResetCrosshairHint();
                Destroy(gameObject);
            }
        }
    }

    public void TryClean(bool _state)
    {
        if (_state)
        {
            isCleaning = true;
            PlayerInteract.instance.SetCameraZoom(0.6f, 5);
            PlayerMovement.instance.inActivity = true;
        }
        else
        {
            isCleaning = false;
            PlayerInteract.instance.SetCrosshairFill(0);
            PlayerInteract.instance.SetCameraZoom(1, 10);
            PlayerMovement.instance.inActivity = false;
            // Cancelling resets progress, so partial cleaning is not kept.
            currTimeTotal = 0;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Anything with a PlayerHealth entering the trigger plays the paper sound.
        if (other.GetComponent<PlayerHealth>() != null)
        {
            sfx_papers.DoSound();
        }
    }
}
