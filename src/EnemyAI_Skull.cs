/*
 * Drives a floating skull that chases the player while it has a clear line of sight and no light
 * nearby, and that is destroyed after about 3 seconds within 1.5 of a light. Start rolls which
 * teleport, if any, is attached to the see-player, player-saw-enemy and despawn events, and
 * whether it screams, so each skull behaves differently. Update raises the see-player event once
 * per sighting. It raises the despawn event while light pushes the skull back, or after a random
 * delay once its view is blocked. Both teleport handlers share one flag, so each skull teleports
 * at most once.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyAI_Skull : MonoBehaviour
{
    public UnityEvent onCompleteEvent;
    public UnityEvent onCompleteWordEvent;
    public UnityEvent onFailLetterEvent;
    public UnityEvent onTimerUpEvent;

    [Space]
    public UnityEvent onSeePlayerEvent;
    public UnityEvent onPlayerSawEnemyEvent;
    public UnityEvent onDespawnEvent;
    public WordBank wordBank;

    EnemyHealth enemyHealth;
    Rigidbody rb;

    [Header("REFERENCES")]
    public LayerMask hitLayers;
    public Transform lookToTransform;

    public AudioSource SFX_onFollow;
    public AudioSource SFX_scream;
    public GameObject PurifyParticles;

    [Space]
    public float speed = 10f;

    /// <summary>
    /// Set when the see-player event fires, so the event fires once per sighting; TpToOtherPlace
    /// clears it to allow another.
    /// </summary>
    private bool oneTimeScream;
    private bool soundOnSeePlayer;

    /// <summary>
    /// Seconds left before the despawn event fires while the view of the player is blocked; it is
    /// refilled with a new 1 to 6 value each time it fires.
    /// </summary>
    private float despawnTimer;

    void Start()
    {
        enemyHealth = GetComponent<EnemyHealth>();
        rb = GetComponent<Rigidbody>();

        //Randomizar actions
        int newInt = 0;

        //0 NOTHING
        newInt = Random.Range(0, 3);
        //1 TP NEAR
        if (newInt == 1) 
            onSeePlayerEvent.AddListener(TpNearPlayer);
        //2 TP FAR
        if (newInt == 2) 
            onSeePlayerEvent.AddListener(TpToOtherPlace);

        //0 NOTHING
        newInt = Random.Range(0, 3);
        //1 TP NEAR
        if (newInt == 1) 
            onPlayerSawEnemyEvent.AddListener(TpNearPlayer);
        //2 TP FAR
        if (newInt == 2) 
            onPlayerSawEnemyEvent.AddListener(TpToOtherPlace);

        //0 NOTHING
        newInt = Random.Range(0, 4);
        //2 TP NEAR
        if (newInt == 2) 
            onDespawnEvent.AddListener(TpNearPlayer);
        //3 TP FAR
        if (newInt == 3) 
            onDespawnEvent.AddListener(TpToOtherPlace);

        // The int overload excludes the top, so this is a coin flip; the rolls above give each
        // see-player and player-saw-enemy option a one-in-three chance, and the despawn roll over
        // 0 to 3 attaches no teleport half the time.
        newInt = Random.Range(0, 2);
        //0 FALSE 
        if (newInt == 0) soundOnSeePlayer = false;
        //1 TRUE
        if (newInt == 1) soundOnSeePlayer = true;
        

        // Float overload, so any value from 1 to 6 seconds.
        despawnTimer = Random.Range(1f, 6f);
    }

    /// <summary>
    /// Seconds spent within 1.5 of a light; reaching 3 destroys the skull, and leaving the light
    /// zeroes it.
    /// </summary>
    private float timerToDestroyByLight;

    void Update()
    {
        //PERSEGUIR PLAYER
        if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, 16f, hitLayers)) //Raycast para ver se esta 'FrenteAFrente' o Player e o Enemy
        {
            // Layer 9 must be the first thing the ray meets, so colliders on hitLayers in between
            // stop the chase; everything below needs this clear line.
            if (hit.collider.gameObject.layer == 9) //Se estiver 'de frente'
            {
                // This second ray ignores what it hits, so any collider on hitLayers within 14
                // counts; the flag keeps the event and scream to once until a far teleport clears
                // it.
                if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, 14f, hitLayers) && oneTimeScream == false)
                {
                    onSeePlayerEvent.Invoke();
                    oneTimeScream = true;
                    if (soundOnSeePlayer) SFX_scream.Play();
                }

                // Any collider on the Light layer within 5 flips the push away from the player and
                // raises the despawn event on every frame it stays there.
                if (Physics.OverlapSphere(transform.position, 5f, LayerMask.GetMask("Light")).Length == 0)
                    rb.AddForce((PlayerHealth.instance.transform.position - transform.position).normalized * speed * Time.deltaTime);
                else
                {
                    rb.AddForce((PlayerHealth.instance.transform.position - transform.position).normalized * -speed * Time.deltaTime);
                    onDespawnEvent.Invoke();
                }

                if (Physics.OverlapSphere(transform.position, 1.5f, LayerMask.GetMask("Light")).Length != 0)
                { 
                    PurifyParticles.SetActive(true);
                    timerToDestroyByLight += Time.deltaTime;

                    // The timer sums frame times, so this takes about 3 seconds of unbroken light
                    // within 1.5.
                    if (timerToDestroyByLight >= 3)
                        enemyHealth.DestroyEnemy(false);
                }
                else
                {
                    PurifyParticles.SetActive(false);
                    timerToDestroyByLight = 0;
                }
            }
            else
            {
                SFX_onFollow.volume = 0;

                // The despawn countdown only runs after the skull has screamed, and only while
                // something other than the player is the first thing hit.
                if(oneTimeScream)
                {
                    despawnTimer -= Time.deltaTime;
                    if (despawnTimer <= 0)
                    {
                        despawnTimer = Random.Range(1f, 6f);
                        onDespawnEvent.Invoke();
                    }

                }
            }
        }
        else
        {
            SFX_onFollow.volume = 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<PlayerHealth>())
        {
            AudioManager2.instance.PlaySound("Enemy_Skull_Fight");

            PlayerHealth _playerHealth = other.GetComponent<PlayerHealth>();
            // Each new trigger entry costs the player 1 health; staying inside does not repeat it.
            _playerHealth.DamagePlayer(1);
        }
    }

    public void PlayerSawEnemy()
    {
        onPlayerSawEnemyEvent.Invoke();
    }

    public void TpNearPlayer()
    {
        // This flag is shared with TpToOtherPlace and nothing in this class clears it, so after
        // one teleport of either kind both handlers return at once.
        if (oneTimeEffect) return;

        for(int i = 0; i < 100; i++)
        {
            // Up to 100 random tries around the player, at a fixed height of
            // 1.5; the spot must be under 20 from the player and have "Solid" ground within 3
            // below. If all fail, nothing moves.
            Vector3 tpPos = PlayerHealth.instance.transform.position + Random.insideUnitSphere * 20f;
            tpPos.y = 1.5f;

            //CHECAR SE PODE TPAR LA
            if (Vector3.Distance(tpPos, PlayerHealth.instance.transform.position) < 20)
                if (Physics.Raycast(tpPos, Vector2.down, 3f, LayerMask.GetMask("Solid")))
                {
                    transform.position = tpPos;
                    oneTimeEffect = true;
                    return;
                }
        }
    }

    public void TpToOtherPlace()
    {
        if (oneTimeEffect) return;

        for (int i = 0; i < 100; i++)
        {
            // Candidates lie within 100 of the world origin, not of the player, and must be over
            // 40 from the player with Solid ground within 3 below; after 100 failed tries nothing
            // moves.
            Vector3 tpPos = Random.insideUnitSphere * 100f;
            tpPos.y = 1.5f;

            //CHECAR SE PODE TPAR LA
            if (Vector3.Distance(tpPos, PlayerHealth.instance.transform.position) > 40)
                if (Physics.Raycast(tpPos, Vector2.down, 3f, LayerMask.GetMask("Solid")))
                {
                    // Clearing this lets the see-player event and scream fire again on the next
                    // sighting.
                    oneTimeScream = false;
                    transform.position = tpPos;
                    oneTimeEffect = true;
                    return;
                }
        }
    }

    bool oneTimeEffect;
}
