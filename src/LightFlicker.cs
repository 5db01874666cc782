/*
 * Makes a lamp flicker at random intervals. A countdown drawn from minMaxTime, in seconds, starts
 * a coroutine. The coroutine turns the light group off with the sprite on the lit material and a
 * grey tint, then restores both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    [MinMaxSlider(10, 300)]
    public Vector2 minMaxTime;
    public GameObject groupToDisable;
    public SpriteRenderer sp;
    public Material mat_lit, mat_unlit;
    float timeToFlick;

    public PlaySoundFromArray sfx_flick;
    private void Start()
    {
        timeToFlick = Random.Range(minMaxTime.x, minMaxTime.y);
    }

    void Update()
    {
        timeToFlick -= Time.deltaTime;
        if (timeToFlick <= 0)
        {
            timeToFlick = Random.Range(minMaxTime.x, minMaxTime.y);
            // A new countdown is drawn before the burst starts. The slider keeps intervals at 10 s
            // or more, longer than the longest burst of about 9 s.
            StartCoroutine("Flick");
        }
    }

    IEnumerator Flick()
    {
        // Integer Random.Range excludes the upper bound, so a burst has 1 to 9 flickers.
        int times = Random.Range(1, 10);
        for (int i = 0; i < times; i++)
        {
            sfx_flick.DoSound();
            groupToDisable.SetActive(false);
            sp.material = mat_lit;
            sp.color = Color.grey;
            // The off phase lasts 0.1–0.5 s, and the on phase after it lasts 0–0.5 s.
            yield return new WaitForSeconds(Random.Range(.1f, .5f));
            groupToDisable.SetActive(true);
            sp.material = mat_unlit;
            sp.color = Color.white;
            yield return new WaitForSeconds(Random.Range(0, .5f));
        }
    }
}
