/*
 * Sets the wind volume to the player's y divided by height, so y 15 with height 30 gives 0.5.
 */
using UnityEngine;
using TelviVel.FirstPersonController;

public class WindManager : MonoBehaviour
{
    public float height = 30f;
    public AudioSource windSound;

    private void Start()
    {

    }

    private void Update()
    {
        windSound.volume = (PlayerGarden.instance.transform.position.y) / height;
    }
}
