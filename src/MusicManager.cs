/*
 * Singleton that plays randomly chosen tracks without immediate repeats. Each pick moves a track
 * from songsArray to songsUsedList, and the oldest used track is returned once one or fewer
 * remain. Update reads PlayerGarden.instance.inMenu. At 18 it fades out the main music, fades in a
 * separate last song and lowers the SFX mixer. At -1 it either runs a transition fade or eases the
 * volume toward musicVolumeTarget, which drains away unless speakers are built. SetOutsideSongs
 * and SetMinesSongs swap the pool and start such a transition. Any other inMenu value leaves audio
 * untouched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    public AudioSource sfx_music;
    public AudioSource sfx_musicLastSong;
    public AudioMixerGroup audioMixer;

    public float changeVolSpeed = 0.5f;
    public float musicVolumeTarget;

    public List<MusicTrackInfo> songsArray = new List<MusicTrackInfo>();
    public List<MusicTrackInfo> songsUsedList = new List<MusicTrackInfo>();
    public MusicTrackInfo[] songsOutsideArray;
    public MusicTrackInfo[] songsMinesArray;

    public ParticleSystem ambientParticles;
    bool oneTimeDoSong;

    public bool transitioning;
    public float lastSongVolume = 1;
    [HideInInspector] public float finalSongSpeed = 0.1f;

    public int build_SpeakersQuantity;
    [HideInInspector]
    public float finalSongVol;

    [HideInInspector]
    public float sfxVolSave;

    Coroutine setClipRoutine;

    void Awake()
    {
        // Each Awake overwrites instance, so the last one to wake is the one other scripts reach.
        instance = this;
    }

    private void Start()
    {
        SetClip(false, 5f);
    }

    void SetClip(bool showTrackName, float _delay = 0f, float _startTime = 0f)
    {
        // Cancels any pick still waiting on its delay, so only one delayed pick is ever pending.
        if (setClipRoutine != null)
        {
            StopCoroutine(setClipRoutine);
        }
        setClipRoutine = StartCoroutine(SetClipDelay(showTrackName, _delay, _startTime));
    }

    IEnumerator SetClipDelay(bool showTrackName, float _delay = 0f, float _startTime = 0f)
    {
        yield return new WaitForSeconds(_delay);

        int randomSong = UnityEngine.Random.Range(0, songsArray.Count);
        MusicTrackInfo _songTrackInfo = songsArray[randomSong];
        AudioClip _clip = _songTrackInfo.musicTrack;

        songsUsedList.Add(songsArray[randomSong]);
        songsArray.RemoveAt(randomSong);

        if (showTrackName)
        {
            string _str = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Now playing...", "Now playing...");
            InventoryManager.instance.AddChatlog(_str + " <color=yellow>" + _songTrackInfo.musicTrackName + "</color>", Color.grey);
        }

        sfx_music.clip = _clip;
        sfx_music.Play();
        if (_startTime > 0f)
        {
            // The start time is set after Play; radio changes use it to begin partway into the
            // track.
            sfx_music.time = _startTime;
        }

        // Returning the oldest used track keeps later picks supplied, while recently played tracks
        // wait longer before they can come back.
        if (songsArray.Count <= 1)
        {
            MusicTrackInfo _songTrackInfo2 = songsUsedList[0];
            songsArray.Add(_songTrackInfo2);
            songsUsedList.RemoveAt(0);
        }

        // Clearing the flag lets Update schedule the next track once this one stops playing.
        oneTimeDoSong = false;
    }

    private void Update()
    {
        //Actualmente en el bro menu
        if (PlayerGarden.instance.inMenu == 18)
        {
            if (!sfx_musicLastSong.isPlaying)
            {
                sfx_musicLastSong.Play();

                float tempVol;
                // Stores the SFX mixer level at the moment the last song starts.
                audioMixer.audioMixer.GetFloat("Volume_SFX", out tempVol);
                sfxVolSave = tempVol;
            }

            sfx_music.volume = Mathf.Lerp(sfx_music.volume, 0, Time.deltaTime * 0.4f);//Normal music
            sfx_musicLastSong.volume = Mathf.Lerp(sfx_musicLastSong.volume, finalSongVol, Time.deltaTime * finalSongSpeed);//Last song

            float tempVol2;
            audioMixer.audioMixer.GetFloat("Volume_SFX", out tempVol2);
            // The target is Log10(0.001) × 20 = -60 dB, approached slowly at 0.1 × deltaTime per
            // frame.
            audioMixer.audioMixer.SetFloat("Volume_SFX", Mathf.Lerp(tempVol2, Mathf.Log10(0.001f) * 20, Time.deltaTime * 0.1f));

            return;
        }

        //Actualmente SALIENDO del bro menu
        if (PlayerGarden.instance.inMenu == -1)
        {
            if (transitioning)
            {
                // During a transition the target falls by 10 per second and the volume chases it
                // at 5 × deltaTime. Once the volume drops below 0.05, the transition ends and a
                // new track is picked 5 s later.
                musicVolumeTarget -= Time.deltaTime * 10;
                if (musicVolumeTarget < 0)
                {
                    musicVolumeTarget = 0;
                }

                if (sfx_music.volume != musicVolumeTarget)
                {
                    sfx_music.volume = Mathf.Lerp(sfx_music.volume, musicVolumeTarget, Time.deltaTime * 5);
                }

                if (sfx_music.volume < 0.05f)
                {
                    musicVolumeTarget = 0;
                    transitioning = false;

                    SetClip(false, 5f);
                }

                return;
            }
            
            // With no speakers built, the target drains by 0.4 per second; with one or more
            // speakers it holds. The target is then clamped to 0–10.
            if(build_SpeakersQuantity == 0)
            {
                musicVolumeTarget -= Time.deltaTime * 0.4f;
            }
            
            if (musicVolumeTarget < 0)
            {
                musicVolumeTarget = 0;
            }

            if (musicVolumeTarget > 10)
            {
                musicVolumeTarget = 10;
            }

            if (sfx_music.volume != musicVolumeTarget)
            {
                sfx_music.volume = Mathf.Lerp(sfx_music.volume, musicVolumeTarget, Time.deltaTime * changeVolSpeed);
            }

            // When a track ends, the flag ensures only one new pick is scheduled during the 3 s
            // wait, instead of one every frame.
            if (sfx_music.isPlaying == false && oneTimeDoSong == false)
            {
                oneTimeDoSong = true;
                SetClip(false, 3f);
            }

            // Ambient particles follow the music. They stop once the volume is at or below 0.1,
            // and restart only if PauseUI's save_particlesAmbient setting is 1.
            if (sfx_music.volume <= 0.1f)
            {
                if (ambientParticles.isPlaying)
                {
                    ambientParticles.Stop();
                }
            }
            else
            {
                if (ambientParticles.isStopped)
                {
                    if (PauseUI.instance.save_particlesAmbient == 1)
                    {
                        ambientParticles.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// For example, AddVolume(3, 2) raises the target by 3 and makes the volume chase it at 2 ×
    /// deltaTime. That speed stays in effect until the next call.
    /// </summary>
    public void AddVolume(float amount, float _changeVolSpeed = 0.5f)
    {
        musicVolumeTarget += amount;
        changeVolSpeed = _changeVolSpeed;
    }

    public void SetOutsideSongs()
    {
        songsArray.Clear();
        for (int i = 0; i < songsOutsideArray.Length; i++)
        {
            songsArray.Add(songsOutsideArray[i]);
        }
        songsUsedList.Clear();
        transitioning = true;
        musicVolumeTarget = 0;
    }

    public void SetMinesSongs()
    {
        songsArray.Clear();
        for (int i = 0; i < songsMinesArray.Length; i++)
        {
            songsArray.Add(songsMinesArray[i]);
        }
        songsUsedList.Clear();
        transitioning = true;
        musicVolumeTarget = 0;
    }

    public void ChangeSongWithRadio()
    {
        // Setting the flag stops Update from scheduling its own pick. The track starts at a random
        // whole second from 5 to 14.
        oneTimeDoSong = true;
        SetClip(true, 0f, UnityEngine.Random.Range(5, 15));
    }

    public void AddSpeaker()
    {
        // While this count is above 0, Update does not drain the music volume target.
        build_SpeakersQuantity++;
    }

    public void RemoveSpeaker()
    {
        build_SpeakersQuantity--;
    }
}
