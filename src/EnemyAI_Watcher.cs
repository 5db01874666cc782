/*
 * Runs a watcher enemy that stays inactive for its first 30 seconds, then waits until it sees the
 * player within rangeSee and pushes itself toward them. When the player is in line of sight within
 * rangeAttack, it fires a burst of camera shake, sound, mental and dialogue effects, turns on a
 * follow-camera object and destroys itself. Consumable_Salt ends a chase through ResetStateToIdle
 * and delays the next one.
 */
using UnityEngine;

public class EnemyAI_Watcher : MonoBehaviour
{
    public float rangeSee = 20f;
    public float rangeAttack = 6f;
    public int moveForce = 500;
    public GameObject destroyParticles;

    public LayerMask playerLayer;

    public string[] onSeePlayerSentences;
    bool playerSaw;

    public AudioSource SFX_Idle, SFX_Follow;

    public GameObject followCamEffect;

    Rigidbody rb;
    Enemy_Modifiers enemyModifiers;

    /// <summary>
    /// Seconds of inactivity left; it is clamped at 0, and Update does nothing while it is above 0.
    /// </summary>
    public float timer_canFollowPlayer;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        enemyModifiers = GetComponent<Enemy_Modifiers>();

        timer_canFollowPlayer = 30;
    }

    void Update()
    {
        timer_canFollowPlayer -= Time.deltaTime;

        if (timer_canFollowPlayer < 0)
            timer_canFollowPlayer = 0;

        if (timer_canFollowPlayer > 0)
            return;

        if (playerSaw == true)
        {
            // Pushes toward the player on every frame, scaled by moveForce and the modifier's
            // salt_Speed.
            rb.AddForce((PlayerHealth.instance.transform.position - transform.position).normalized * moveForce * enemyModifiers.salt_Speed);

            //ATAQUE!
            if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, rangeAttack, playerLayer)) //Raycast para ver se esta 'FrenteAFrente' o Player e o Enemy
            {
                // The attack fires only when layer 9 is the first thing the ray meets within
                // rangeAttack.
                if (hit.collider.gameObject.layer == 9) //Se estiver 'de frente'
                {
                    playerSaw = true;
                    CameraShake.instance.Add(0.7f, 0.6f, 0.3f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut50);
                    CameraShake.instance.Add(0.9f, 0.4f, 0.7f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);

                    Instantiate(destroyParticles, transform.position, Quaternion.identity);
                    AudioManager2.instance.PlaySound("Enemy_Watcher_SawPlayer");

                    PlayerMental.instance.AddSoundIntensity(transform.position, 40);
                    PlayerMental.instance.CantCloseEyes_Force(5);

                    // onSeePlayerSentences needs at least one entry; with none, the index is out
                    // of range.
                    ShowMonsterDialogue.instance.ShowMonsterText(onSeePlayerSentences[Random.Range(0, onSeePlayerSentences.Length)], Color.red, 1, 1.5f);
                    FlashScreen.instance.HealthBonus();

                    followCamEffect.SetActive(true); //POV camera assistir o Player
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            //SE VIU O PLAYER
            if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, rangeSee, playerLayer)) //Raycast para ver se esta 'FrenteAFrente' o Player e o Enemy
                if (hit.collider.gameObject.layer == 9) //Se estiver 'de frente'
                {
                    playerSaw = true;
                    SFX_Follow.Play();
                    SFX_Idle.Stop();
                }
        }
    }

    /// <summary>
    /// Ends a chase: it hides the follow-camera object, swaps the follow audio back to idle and
    /// adds 3 seconds before Update acts again.
    /// </summary>
    void ResetStateToIdle()
    {
        followCamEffect.SetActive(false);
        playerSaw = false;
        SFX_Follow.Stop();
        SFX_Idle.Play();
        timer_canFollowPlayer += 3f;
    }
    public void Consumable_Salt()
    {
        ResetStateToIdle();
        // Together with the 3 added in ResetStateToIdle, this adds 6 in all; during a chase the
        // timer is 0, so the watcher stays idle for 6 seconds.
        timer_canFollowPlayer += 3f;
    }
}
