/*
 * Counts down a random lifetime in seconds. When an eighth of it remains, the light's audio mutes
 * and groupToDisable switches off for one second as a warning. At zero the audio mutes and
 * groupToDestroy is destroyed.
 */
using UnityEngine;

public class LightLifeDecay : MonoBehaviour
{
    [MinMaxSlider(30, 600)]
    public Vector2 minMaxLife = new Vector2(120, 180);
    public float lifeTime;
    private float maxLifeTime;

    public GameObject groupToDestroy;
    public GameObject groupToDisable;
    private bool onetimeTurnOff;

    public AudioSource sfx_Light;
    void Start()
    {
        lifeTime = Random.Range(minMaxLife.x, minMaxLife.y);
        maxLifeTime = lifeTime;
    }

    void Update()
    {
        lifeTime -= Time.deltaTime;
        // For example, a 160 s life warns with 20 s left. onetimeTurnOff keeps the warning to
        // once.
        if(lifeTime <= maxLifeTime / 8 && !onetimeTurnOff)
        {
            sfx_Light.mute = true;
            onetimeTurnOff = true;
            if(groupToDisable != null)
            {

                groupToDisable.SetActive(false);
            }
            Invoke("TurnOnAgain", 1);
        }
        if (lifeTime <= 0)
        {
            sfx_Light.mute = true;
            Destroy(groupToDestroy);
        }
    }

    private void TurnOnAgain()
    {
        if (groupToDisable != null)
        {
            // The unmute sits inside the null check, so without a groupToDisable the warning mute
            // lasts to the end.
            sfx_Light.mute = false;
            groupToDisable.SetActive(true);
        }
    }
}
