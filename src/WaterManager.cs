/*
 * Fades the water sound as the player rises: with height 30, y 0 gives volume 0.05 and y 15 gives
 * 0.025.
 */
using UnityEngine;
using TelviVel.FirstPersonController;

public class WaterManager : MonoBehaviour
{
    public static WaterManager isntance;
    public float speed = 1f;
    public float height = 30f;
    public AudioSource waterSound;

    void Awake()
    {
        isntance = this;
    }

    private void Update()
    {
        waterSound.volume = ((height - PlayerGarden.instance.transform.position.y) / height) * 0.05f;
    }
}
