/*
 * Tracks the player's sanity, eyes and noise. Each frame, holding Space closes the eyes, which
 * fades the blind audio mixer in and the normal mixer out, raises the blink effect and hides the
 * enemy-view trigger. Letting go reverses this. Sanity drains while lightsTowardsPlayer is empty
 * and recovers while it has entries. A timer spawns a mad sound at a random spawnpoint when sanity
 * is at or below 80. AddSoundIntensity raises a noise meter and alerts enemies in a radius.
 * PlayerStates and DungeonEvolver values scale the noise and its reach.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Audio;
using PostProcess;

public class PlayerMental : MonoBehaviour
{
    public static PlayerMental instance;

    public float maxMental = 100;
    public float currMental;
    /// <summary>
    /// Filled by AddLight without duplicates and emptied by RemoveLight; Update only checks whether
    /// it has any entries.
    /// </summary>
    public List<LightDarkness> lightsTowardsPlayer = new List<LightDarkness>();

    public float soundIntensity;
    public float totalSoundIntensity;
    public Image soundImage;
    public Sprite[] soundSprites;

    public Image mentalHealthImage;
    public TextMeshProUGUI mentalHealthText;
    public BlinkEffect blinkEffect;

    public Transform eyeDamageEffect;
    public Transform herNearEffect;
    public Image eyeDamageImage;
    /// <summary>
    /// Kept in 0..1 by the clamp in Update; the eye methods move it by 10 per second, so a full
    /// close or open takes about 0.1 s.
    /// </summary>
    public float blinkPercentage;
    public float eyeDamage;

    float timeToHearSounds;
    /// <summary>
    /// Linear gains in 0.0001..1, turned into decibels by Log10*20: 1 gives 0 dB and 0.0001 gives
    /// -80 dB.
    /// </summary>
    float timeToHearNormalSounds;

    public AudioSource sfx_HerNear;

    public PlayerSeeEnemyView playerSeeEnemyView;

    public Transform[] madSoundSpawnpoints;
    public PlaySoundFromArray madSoundPrefab;
    /// <summary>
    /// Cleared by the CantCloseEyes methods and set again by the invoked ResetCanCloseEyes.
    /// </summary>
    bool canCloseEyes = true;
    public AudioMixerGroup mixer_Normal, mixer_Blind;

    public float timeToDoMadSound;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        currMental = maxMental;
    }
    
    void Update()
    {
        if (Input.GetKey(KeyCode.Space) && canCloseEyes)
        {
            EyesClosed();
        }
        else
        {
            EyesOpen();
        }
       
        if(Input.GetKeyDown(KeyCode.Space) && canCloseEyes)
        {
            // Each fresh press of Space takes 30 off eye damage, on top of the 25 per second that
            // EyesClosed removes.
            eyeDamage -= 30;
        }

        eyeDamage = Mathf.Clamp(eyeDamage, 0, 100);

        blinkPercentage = Mathf.Clamp01(blinkPercentage);
        // Damage 0 places the effect at height 2 and damage 100 places it at 0; for example, 50
        // gives 1.
        eyeDamageEffect.transform.localPosition = new Vector3(0, 2 - ((eyeDamage / 100) * 2), 0);
        // The alpha tops out at 0.25 when damage is 100.
        eyeDamageImage.color = new Color(eyeDamageImage.color.r, eyeDamageImage.color.g, eyeDamageImage.color.b, (eyeDamage / 100) / 4);

        blinkEffect.time = blinkPercentage;

        if (lightsTowardsPlayer.Count <= 0)
        {
            // In darkness, sanity drops 1 per second and its ceiling drops 0.1 per second, both
            // floored at 0.
            currMental -= Time.deltaTime * 1;
            maxMental -= Time.deltaTime * 0.1f;

            if (currMental < 0)
            {
                currMental = 0;
            }

            if (maxMental < 0)
                maxMental = 0;
        }
        else
        {
            // In light, sanity rises 2 per second but never past the current, possibly lowered,
            // maxMental.
            currMental += Time.deltaTime * 2;

            if(currMental > maxMental)
                currMental = maxMental;
        }

        // Shows the fraction of sanity lost; 30 out of 60 gives alpha 0.5 and the text "0.50".
        mentalHealthImage.color = new Color(1, 0, 0, 1 - (currMental / maxMental));
        mentalHealthText.text = (1 - (currMental / maxMental)).ToString("F2");

        
        // Noise decays 30 per second and is capped at 30 in AddSoundIntensity, so the sprite index
        // round(intensity/10) runs 0..3 and soundSprites needs four entries.
        soundIntensity -= Time.deltaTime * 30;

        if (soundIntensity <= 0)
            soundIntensity = 0;

        soundImage.sprite = soundSprites[Mathf.RoundToInt(soundIntensity / 10)];


        timeToDoMadSound -= Time.deltaTime;
        if(timeToDoMadSound <= 0)
        {
            // The int Random.Range excludes its upper bound, giving 80..119 and 45..99; with
            // sanity 50, draws of 100 and 70 give 100*0.5+70 = 120 seconds to the next check.
            timeToDoMadSound = (Random.Range(80, 120) * (currMental / 100)) + Random.Range(45, 100);

            // The timer is reset whether or not a sound spawns, so high sanity only skips that
            // round.
            if (currMental <= 80)
            {
                Instantiate(madSoundPrefab, madSoundSpawnpoints[Random.Range(0, madSoundSpawnpoints.Length)].position, Quaternion.identity).DoSound();
            }
        }
    }

    public void AddSoundIntensity(Vector3 _soundPos, float _volumeAdd)
    {
        if(UI_GameState.instance.gameState == UI_GameState.GameState.InGame)
        {
            // The divisor is 4 while state 0 is active and 1 otherwise.
            _volumeAdd /= PlayerStates.instance.GetState_Int(0, 4);
            soundIntensity += _volumeAdd;
            totalSoundIntensity += _volumeAdd;
            if (soundIntensity >= 30)
                soundIntensity = 30;

            float initialRoadDist = 0;
            initialRoadDist = _volumeAdd / 2;
            // The radius is half the added volume, plus 33% per level of perk 2; a running
            // footstep of 32 gives 16, or 21.28 with perk level 1.
            float roadDist = initialRoadDist + (initialRoadDist * (0.33f * DungeonEvolver.instance.GetPerk_Int(2)));

            // Only colliders on the Enemy layer within that sphere are checked, and each one that
            // has Enemy_HearSound is sent the sound's position.
            Collider[] soundHeardColliders = Physics.OverlapSphere(_soundPos, roadDist, LayerMask.GetMask("Enemy"));

            for (int i = 0; i < soundHeardColliders.Length; i++)
            {
                if (soundHeardColliders[i].GetComponent<Enemy_HearSound>() != null)
                {
                    soundHeardColliders[i].GetComponent<Enemy_HearSound>().HearSound(_soundPos);
                }
            }
        }
    }


    public void AddMental()
    {
        // Raises the ceiling by 10..15 up to 100 first, so the 35..50 sanity gain is clamped
        // against the new ceiling.
        maxMental += Random.Range(10f, 15f);
        maxMental = Mathf.Clamp(maxMental, 0f, 100f);

        currMental += Random.Range(35f, 50f);
        currMental = Mathf.Clamp(currMental, 0f, maxMental);
    }

    public void AddLight(LightDarkness _lightDarkness)
    {

        if (!lightsTowardsPlayer.Contains(_lightDarkness))
        {
            lightsTowardsPlayer.Add(_lightDarkness);
        }
    }

    public void RemoveLight(LightDarkness _lightDarkness)
    {
        lightsTowardsPlayer.Remove(_lightDarkness);
    }

    public void CantCloseEyes(float _time)
    {
        // Cancelling first means a new lock replaces any pending reset rather than being ended
        // early by an older one.
        CancelInvoke("ResetCanCloseEyes");
        canCloseEyes = false;
        Invoke("ResetCanCloseEyes", _time);
    }    

    public void CantCloseEyes_Force(float _time)
    {
        CancelInvoke("ResetCanCloseEyes");
        canCloseEyes = false;

        // Unlike CantCloseEyes, this snaps straight to the open-eye state: blind audio at -80 dB,
        // normal audio at 0 dB and the blink at 0.
        timeToHearSounds = 0.0001f;
        mixer_Blind.audioMixer.SetFloat("MasterVolume", Mathf.Log10(timeToHearSounds) * 20);
        timeToHearNormalSounds = 1;
        mixer_Normal.audioMixer.SetFloat("MasterVolumeNormal", Mathf.Log10(timeToHearNormalSounds) * 20);
        blinkPercentage = 0;
        blinkEffect.time = blinkPercentage;

        Invoke("ResetCanCloseEyes", _time);
    }

    void ResetCanCloseEyes()
    {
        canCloseEyes = true;
    }

    void EyesClosed()
    {
        // While the eyes are closed, blind audio rises 2 per second, reaching full in 0.5 s, while
        // normal audio falls 1 per second.
        timeToHearSounds += Time.deltaTime * 2.0f;

        timeToHearSounds = Mathf.Clamp(timeToHearSounds, 0.0001f, 1);
        mixer_Blind.audioMixer.SetFloat("MasterVolume", Mathf.Log10(timeToHearSounds) * 20);



        timeToHearNormalSounds -= Time.deltaTime * 1.0f;

        timeToHearNormalSounds = Mathf.Clamp(timeToHearNormalSounds, 0.0001f, 1);
        mixer_Normal.audioMixer.SetFloat("MasterVolumeNormal", Mathf.Log10(timeToHearNormalSounds) * 20);


        blinkPercentage += Time.deltaTime * 10;

        eyeDamage -= 25 * Time.deltaTime;

        // The enemy view turns off once the blink passes halfway and turns back on in EyesOpen at
        // or below halfway.
        if (blinkPercentage >= 0.5f)
        {
            playerSeeEnemyView.Toggle(false);
        }
    }

    void EyesOpen()
    {
        // While state 3 is active, blind audio keeps rising even with the eyes open; otherwise it
        // fades at 1 per second.
        if (PlayerStates.instance.GetState_Bool(3) == true)
        {
            timeToHearSounds += Time.deltaTime * 2.0f;

            timeToHearSounds = Mathf.Clamp(timeToHearSounds, 0.0001f, 1);
            mixer_Blind.audioMixer.SetFloat("MasterVolume", Mathf.Log10(timeToHearSounds) * 20);
        }
        else
        {
            timeToHearSounds -= Time.deltaTime * 1.0f;

            timeToHearSounds = Mathf.Clamp(timeToHearSounds, 0.0001f, 1);
            mixer_Blind.audioMixer.SetFloat("MasterVolume", Mathf.Log10(timeToHearSounds) * 20);
        }



        timeToHearNormalSounds += Time.deltaTime * 1.0f;

        timeToHearNormalSounds = Mathf.Clamp(timeToHearNormalSounds, 0.0001f, 1);
        mixer_Normal.audioMixer.SetFloat("MasterVolumeNormal", Mathf.Log10(timeToHearNormalSounds) * 20);


        blinkPercentage -= Time.deltaTime * 10;

        // Eye damage builds 1 per second whenever the eyes are open; Update clamps it to 0..100.
        eyeDamage += Time.deltaTime * 1;

        if (blinkPercentage <= 0.5f)
        {
            playerSeeEnemyView.Toggle(true);
        }

    }
}
