/*
 * Runs a generator that counts down to a random breakdown while it is on and must be held to
 * repair while it is off. Each Update either drains cooldownToBreak and calls Broken at zero, or
 * fills currLoad during a held repair until maxLoad turns everything back on. The countdown drains
 * ten times faster while the PC is loading. Broken and a finished repair switch every
 * GeneratorLight in the scene and the PC together. TryRepair starts and cancels the hold and also
 * sets the player's inActivity flag.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    public float maxLoad = 10f;

    public bool generatorOn;
    private bool repairing;

    private float currLoad;

    public AudioSource sfx_Repaired;
    public AmbienceSound ambienceSound;

    public AudioSource sfx_Alarm;

    private Interactable interactable;

    private GeneratorLight[] generatorLights;

    private PC pc;

    private float isLoadingPCMult = 1f;

    public float cooldownToBreak;

    void Start()
    {
        interactable = GetComponent<Interactable>();

        generatorLights = FindObjectsOfType<GeneratorLight>();

        pc = FindObjectOfType<PC>();

        ResetCooldownBreak();
    }

    void Update()
    {
        if (generatorOn)
        {
            if (pc.isLoading)
            {
                isLoadingPCMult = 10f;
            }
            else
            {
                isLoadingPCMult = 1f;
            }

            // At the base rate a 400 s cooldown lasts 400 s; while the PC is loading it lasts a
            // tenth as long.
            cooldownToBreak -= Time.deltaTime*isLoadingPCMult;
            
            if (cooldownToBreak <= 0f)
            {
                // Broken clears generatorOn, so it runs once per breakdown and later frames take
                // the repair branch.
                Broken();
            }
        } else
        {
            if (repairing)
            {
                currLoad += Time.deltaTime;

                PlayerInteract.instance.SetCrosshairFill(currLoad / maxLoad);

                if (currLoad >= maxLoad)
                {
                    sfx_Repaired.Play();
                                        
                    // Called while generatorOn is still false, so TryRepair's early return is
                    // passed and the load, zoom and inActivity flag are reset. Setting generatorOn
                    // first would skip that reset.
                    TryRepair(false);

                    PlayerInteract.instance.SetCrosshairFill(0);

                    PlayerInteract.instance.SetCrosshairHint("");

                    if (DungeonGenerator.instance.herEnemyAI != null)
                    {
                        DungeonGenerator.instance.herEnemyAI.AddRage(5f);
                    }

                    PlayerMental.instance.AddSoundIntensity(this.transform.position, 30f);

                    ambienceSound.ChangeAudioVolume(0.35f, 3f);

                    AmbientSoundsManager.instance.ChangeAudio(0, 0.3f, 0.4f);

                    generatorOn = true;

                    for (int i = 0; i < generatorLights.Length; i++)
                    {
                        generatorLights[i].ToggleState(true);
                    }

                    ResetCooldownBreak();

                    pc.ToggleState(true);

                    sfx_Alarm.Stop();
                }
            }
        }

    }

    public void TryRepair(bool _state)
    {
        // Once the generator is running, both starting and cancelling a repair are ignored.
        if (generatorOn)
            return;

        if (_state)
        {
            if (!generatorOn)
            {
                repairing = true;
                PlayerInteract.instance.SetCameraZoom(0.8f, 5f);
                PlayerMovement.instance.inActivity = true;
            }

        } else
        {
            currLoad = 0f;
            repairing = false;
            PlayerInteract.instance.SetCrosshairFill(0);
            PlayerInteract.instance.SetCameraZoom(1f, 10f);
            PlayerMovement.instance.inActivity = false;
        }
    }

    public void Broken()
    {
        ambienceSound.ChangeAudioVolume(0f, 3f);

        generatorOn = false;

        AudioManager2.instance.PlaySound("Prop_Generator_TurnOff");

        AmbientSoundsManager.instance.ChangeAudio(0, 0f, 2f);

        for (int i = 0; i < generatorLights.Length; i++)
        {
            generatorLights[i].ToggleState(false);
        }

        pc.ToggleState(false);

        sfx_Alarm.Play();
    }

    public void TryToBreak()
    {
        // Cuts 30 s off the countdown; the break itself happens in Update once the countdown
        // reaches zero.
        cooldownToBreak -= 30f;
    }

    public void SetHint()
    {
        if (!generatorOn)
        {
            PlayerInteract.instance.SetCrosshairHint(this.interactable.interactHint);
        } else
        {
            PlayerInteract.instance.SetCrosshairHint("");
        }
    }

    public void ResetCrosshairHint()
    {
        PlayerInteract.instance.SetCrosshairHint("");
    }

    private void ResetCooldownBreak()
    {
        // Integer range: 360 to 599 seconds.
        int randTime = Random.Range(360, 600);

        // Perk 16 shortens the cooldown by 11% of the base per level and perk 17 lengthens it by
        // 7%: base 500 with levels 2 and 1 gives 500 - 110 + 35 = 425, then it is clamped to
        // 120–1200.
        cooldownToBreak = randTime - (randTime * 0.11f * DungeonEvolver.instance.GetPerk_Int(16));

        cooldownToBreak = cooldownToBreak + (randTime * 0.07f * DungeonEvolver.instance.GetPerk_Int(17));

        cooldownToBreak = Mathf.Clamp(cooldownToBreak, 120, 1200);
    }
}
