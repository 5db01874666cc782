/*
 * Drives a summoned flying pet that lives for a countdown, follows the player on foot or in the
 * air, and hunts nearby enemies. Update drains the lifetime, despawns through DoKill when it runs
 * out, and otherwise runs the method for the current state. Idle, Move and MoveInAir hand off to
 * each other based on distance to the player and on short downward ground raycasts, switching
 * gravity, the wing animation and the fly sound as they change. MoveInAir can jump to Teleporting
 * when the player is far away. The ground and air states poll for enemies on a random timer and
 * switch to GoingToProp when they claim one, which returns to Move once no target is left.
 * Remaining lifetime is saved and loaded per summon index.
 */
using I2.Loc;
using TelviVel.FirstPersonController;
using UnityEngine;

public class PetAI_Slayer : MonoBehaviour
{
    public CreatureProperties creatureProperties;
    public SummonInfo summonInfo;

    public GameObject particlesWhenDespawn;

    Animator anim;
    Rigidbody rb;
    public Transform checkGroundTrans;
    public State state;

    public bool dropOnlySoul;
    public ItemInfo soulInfo;

    /// <summary>
    /// Fallback lifetime that LoadData uses when no saved value exists for this summon.
    /// </summary>
    public float summonTimeAliveTotal;
    /// <summary>
    /// Seconds left before the pet despawns; Update counts it down and SaveData persists it.
    /// </summary>
    public float summonTimeAlive = 5;
    public int damage = 5;
    public float speed = 10;
    public float rangeToStop = 0.5f;
    public float rangeToFollow = 2f;
    public float maxRangeToTP = 10f;
    public float rotSpeed = 10f;

    public LayerMask groundMask;

    Transform playerTrans;
    Vector3 tpPos;
    Vector3 idleMovePos;
    /// <summary>
    /// Countdown in MoveInAir; when it drops below zero, a new hover point near the player is
    /// picked and the countdown is reset to 60 seconds.
    /// </summary>
    public float idleTime;
    /// <summary>
    /// Range that timeToWaitToIdle is drawn from at Start and again each time the pet settles into
    /// Idle.
    /// </summary>
    [MinMaxSlider(0f, 6f)] public Vector2 minMaxIdle;
    Camera cam;

    public Transform group;
    int extraRot;

    //For moving in air
    public float timeToIdle;
    /// <summary>
    /// Ground point the pet flies to and lands on while Idle, chosen by GetRandomPosNearPlayer, or
    /// set to its own position when it reaches the player on foot.
    /// </summary>
    public Vector3 idlePos;
    /// <summary>
    /// True once the pet sits on the ground in Idle; while it is false, Idle keeps steering toward
    /// idlePos.
    /// </summary>
    public bool landed;

    public Animator wingsAnim;
    /// <summary>
    /// Seconds the player must stand still horizontally while the pet hovers before the pet lands.
    /// </summary>
    public float timeToWaitToIdle;

    public AudioSource sfx_Fly;

    public Interactable interactable;

    /// <summary>
    /// Random countdown of 0 to 1 s that throttles enemy scans in CheckForNearItems.
    /// </summary>
    public float timeToSearchItems;
    public LayerMask itemDetectionMask;
    public LayerMask propDetectionMask;
    public Transform itemTrans;

    /// <summary>
    /// Cooldown between hits while next to the target; each hit resets it to 0.5 s.
    /// </summary>
    float timeToAttackProp;

    bool staying;

    float timeToTweet;

    private void Start()
    {
        pet = GetComponent<Pet>();
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        playerTrans = PlayerGarden.instance.transform;
        cam = Camera.main;

        timeToWaitToIdle = Random.Range(minMaxIdle.x, minMaxIdle.y);
    }

    /// <summary>
    /// Spawns despawn particles and sound, then closes the time panel and removes the summon from
    /// the manager's list. Destroy is deferred to the end of the frame, so the calls after it still
    /// run.
    /// </summary>
    public void DoKill()
    {
        Instantiate(particlesWhenDespawn, transform.position, Quaternion.identity);
        AudioManager2.instance.PlaySound_Local("Creature_Summon_Despawn", transform.position, 1f, 5f);

        Destroy(gameObject);

        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Time();
        SummonsManager.instance.RemoveSummonToList(summonInfo);
    }
    /// <summary>
    /// Same as DoKill, but also resets the interact manager's prop name info for a despawn the
    /// player triggers.
    /// </summary>
    public void DoKillByHand()
    {
        Instantiate(particlesWhenDespawn, transform.position, Quaternion.identity);
        AudioManager2.instance.PlaySound_Local("Creature_Summon_Despawn", transform.position, 1f, 5f);

        Destroy(gameObject);

        InteractManager.instance.ResetPropNameInfo();
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Time();
        SummonsManager.instance.RemoveSummonToList(summonInfo);
    }

    private void Update()
    {
        // Lifetime drains every frame, whatever the state.
        summonTimeAlive -= Time.deltaTime;

        if (summonTimeAlive < 0)
        {
            DoKill();
            // Returning keeps the state logic from running on the frame the object is scheduled
            // for destruction.
            return;
        }

        switch (state)
        {
            case State.Idle:
                UpdateState_Idle();
                break;
            case State.Move:
                UpdateState_Move();
                break;
            case State.MoveInAir:
                UpdateState_MoveInAir();
                break;
            case State.MoveToIdlePoint:

                break;
            case State.Teleporting:
                UpdateState_Teleporting();
                break;
            case State.GoingToProp:
                UpdateState_GoingToProp();
                break;
        }
    }

    /// <summary>
    /// Flies to idlePos and lands, or stays landed facing the camera's heading. In every case it
    /// switches to Move once the player is more than 4 units away, and it keeps scanning for
    /// enemies.
    /// </summary>
    void UpdateState_Idle()
    {
        //Vuela a un punto cercano al player
        if (!landed && Vector3.Distance(idlePos, transform.position) > 0.5f)
        {
            // The direction includes height, but the rotation target drops y, so the pet only
            // yaws.
            Vector3 dir = (idlePos - transform.position).normalized;
            Quaternion rotDir = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotDir, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else if (!landed)
        {
            // Within 0.5 units no more force is added; the pet drifts on its existing velocity and
            // only lands once it is under 0.35 units away.
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 180, 0), Time.deltaTime * rotSpeed);
            // Copies the camera rotation and then keeps only its yaw, so the pet faces the same
            // horizontal heading without tilting.
            transform.rotation = cam.transform.rotation;
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);

            if (Vector3.Distance(idlePos, transform.position) < 0.35f)
            {
                landed = true;
                wingsAnim.gameObject.SetActive(false);
                rb.Sleep();
                rb.useGravity = true;
                sfx_Fly.Stop();
            }
        }
        else
        {
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
            transform.rotation = cam.transform.rotation;
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
        }


        //Si el player se aleja pasa a estado volando
        if (Vector3.Distance(playerTrans.position, transform.position) > 4)
        {
            timeToIdle = 0;
            state = State.Move;
            rb.useGravity = true;

            idleMovePos = transform.position;
        }

        //Estate en el aire si no estas tocando el suelo
        if (Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, 0.25f, groundMask))
        {
            landed = true;
            wingsAnim.gameObject.SetActive(false);
            rb.Sleep();
            rb.useGravity = true;
            sfx_Fly.Stop();
        }

        //Revisar objetos en el suelo cerca y atacarlos
        CheckForNearItems();
    }
    /// <summary>
    /// Hovers around a point near the player. It re-targets when the player moves off, lands or
    /// walks when ground and a still player allow it, and teleports when the player is beyond
    /// maxRangeToTP.
    /// </summary>
    void UpdateState_MoveInAir()
    {
        idleTime -= Time.deltaTime;
        // The hover point lies within ±3 of the player on x and z and 1 to 2.5 units above; for
        // example, an offset of (2, 1.5, -1) places it 1.5 units up beside the player.
        if (idleTime < 0)
        {
            idleTime = Random.Range(60, 60);
            idleMovePos = playerTrans.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2.5f), Random.Range(-3f, 3f));
        }


        //Movimiento aerio cerca del player
        Vector3 dir = (idleMovePos - transform.position).normalized;
        Quaternion rotDir = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z), Vector3.up);

        //Movimiento normal en el aire
        if (Vector3.Distance(idleMovePos, transform.position) > rangeToStop)
        {
            Debug.DrawRay(transform.position, dir * 2f, Color.blue);

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotDir, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            // Rotation is first set to the camera's full rotation and only blended slightly (1.5 ×
            // deltaTime) toward the yaw-only heading, so while hovering the pet keeps most of the
            // camera's pitch.
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 180, 0), Time.deltaTime * rotSpeed);
            transform.rotation = cam.transform.rotation;
            var euler = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            transform.rotation = Quaternion.Lerp(transform.rotation, euler, Time.deltaTime * 1.5f);
        }


        //Si el player se aleja mucho busca nuevo punto en el que esperar
        if (Vector3.Distance(playerTrans.position, transform.position) > rangeToFollow)
        {
            idleMovePos = playerTrans.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2.5f), Random.Range(-3f, 3f));
        }

        else
        {
            //Para volver a caminar en el aire
            if (Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, 0.25f, groundMask))
            {
                wingsAnim.gameObject.SetActive(false);
                rb.useGravity = true;
                state = State.Move;
                sfx_Fly.Stop();
                return;
            }
            else
            {
                //Para pasar a estado de estar sentado en el suelo
                //Si el player esta parado y hay groundmask
                if (FirstPersonController.instance.movement == new Vector3(0, FirstPersonController.instance.movement.y, 0))
                {
                    timeToIdle += Time.deltaTime;

                    RaycastHit hit;
                    // Landing also needs ground within 0.25 units below the player, so the pet
                    // doesn't land while the player is airborne.
                    if (timeToIdle >= timeToWaitToIdle && Physics.Raycast(playerTrans.position, Vector3.down, out hit, 0.25f, groundMask))
                    {
                        state = State.Idle;
                        idlePos = GetRandomPosNearPlayer();
                        timeToWaitToIdle = Random.Range(minMaxIdle.x, minMaxIdle.y);
                    }
                }
                else
                {
                    timeToIdle = 0;
                }
            }
        }

        //Tp
        if (Vector3.Distance(playerTrans.position, transform.position) > maxRangeToTP)
        {
            RaycastHit hit;
            if (Physics.Raycast(playerTrans.position, Vector3.down, out hit, 0.25f, groundMask))
            {
                tpPos = playerTrans.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2.5f), Random.Range(-3f, 3f));
                rb.Sleep();
                state = State.Teleporting;
            }

            return;
        }

        //Revisar objetos en el suelo cerca y atacarlos
        CheckForNearItems();
    }
    /// <summary>
    /// Walks horizontally toward the player while grounded and within rangeToFollow; otherwise it
    /// takes off into MoveInAir.
    /// </summary>
    void UpdateState_Move()
    {
        //Para pasar a estado volando
        if (Vector3.Distance(transform.position, playerTrans.position) <= 0.5f)
        {
            landed = true;
            idlePos = transform.position;
            state = State.Idle;
        }

        // Take-off resets the hover point to the current position, so MoveInAir starts by hovering
        // where the pet left the ground until a new point is rolled.
        if (!Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, 0.25f, groundMask) || Vector3.Distance(playerTrans.position, transform.position) > rangeToFollow)
        {
            wingsAnim.gameObject.SetActive(true);
            rb.useGravity = false;
            state = State.MoveInAir;

            sfx_Fly.Play();

            landed = false;
            idleMovePos = transform.position;
            return;
        }
        else
        {
            // The target keeps the pet's own height, so the push is horizontal only.
            Vector3 dir = (new Vector3(playerTrans.position.x, transform.position.y, playerTrans.position.z) - transform.position).normalized;

            // The walking force is a fixed 300 per second scaled by deltaTime and does not depend
            // on speed.
            rb.AddForce(dir * 50 * 6f * Time.deltaTime);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);

            transform.rotation = cam.transform.rotation;
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
        }

        //Revisar objetos en el suelo cerca y atacarlos
        CheckForNearItems();
    }

    /// <summary>
    /// Runs a scan at random intervals of up to 1 s instead of every frame.
    /// </summary>
    void CheckForNearItems()
    {
        timeToSearchItems -= Time.deltaTime;
        if (timeToSearchItems < 0)
        {
            timeToSearchItems = Random.Range(0f, 1f);

            DoCheckForNearItems();
        }
    }
    /// <summary>
    /// Claims the first unclaimed enemy that is within 8 units of the player (not of the pet) and
    /// visible to the pet, and returns true when it does.
    /// </summary>
    bool DoCheckForNearItems()
    {
        Collider[] nearColliders = Physics.OverlapSphere(playerTrans.position, 8, LayerMask.GetMask("Enemy"));

        foreach (var col in nearColliders)
        {
            EnemyHealth enemyHealth = col.GetComponent<EnemyHealth>();
            // Enemies whose targetGoesToThisItem is already set are skipped; this method sets it
            // on a claim, so a claimed enemy is not picked again.
            if (enemyHealth == null || enemyHealth.targetGoesToThisItem != null)
                continue;

            RaycastHit hit;
            // For line of sight, the first collider on propDetectionMask hit from the pet toward
            // the enemy within 8 units must be on layer 11; a miss or any other layer rejects this
            // enemy.
            if (Physics.Raycast(transform.position, (col.transform.position - transform.position).normalized, out hit, 8, propDetectionMask))
            {
                if (hit.collider.gameObject.layer == 11)
                {
                    itemTrans = col.transform;
                    state = State.GoingToProp;

                    // Gives the pet 10 s before its first line-of-sight recheck in GoingToProp.
                    loseTargetTime = 10;

                    wingsAnim.gameObject.SetActive(true);
                    rb.useGravity = false;

                    enemyHealth.targetGoesToThisItem = gameObject;

                    return true;
                }
            }
        }
        return false;
    }

    float loseTargetTime;
    /// <summary>
    /// Flies to the claimed target and hits it every 0.5 s once within 1 unit. It gives up when the
    /// target is gone, when it is killed and no other target is found, or when it is out of sight
    /// at a recheck.
    /// </summary>
    void UpdateState_GoingToProp()
    {
        if (itemTrans == null)
        {
            state = State.Idle;
            return;
        }

        if (Vector3.Distance(itemTrans.position, transform.position) > 1)
        {
            Vector3 dir = (itemTrans.position - transform.position).normalized;
            Quaternion rotDir = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotDir, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            timeToAttackProp -= Time.deltaTime;
            if (timeToAttackProp < 0)
            {
                timeToAttackProp = 0.5f;

                // A true result from DamageEnemy_General is handled as a kill.
                bool kOPropKilledChecked = itemTrans.GetComponent<EnemyHealth>().DamageEnemy_General(damage);

                if (kOPropKilledChecked)
                {
                    if (dropOnlySoul)
                    {
                        ItemList.instance.SpawnItemPrefab(soulInfo, transform.position, 3);
                    }

                    // After a kill, another target is tried at once; if there is none, the pet
                    // goes back to walking.
                    if (!DoCheckForNearItems())
                    {
                        state = State.Move;
                        return;
                    }
                }
            }
        }

        // Every 5 s (10 s after a claim), line of sight is rechecked. If the first hit is not on
        // layer 11 the target is dropped, while a ray that hits nothing keeps it.
        loseTargetTime -= Time.deltaTime;
        if (loseTargetTime < 0)
        {
            loseTargetTime = 5;

            RaycastHit hit;
            if (Physics.Raycast(transform.position, (itemTrans.transform.position - transform.position).normalized, out hit, 8, propDetectionMask))
            {
                if (hit.collider.gameObject.layer != 11)
                {
                    itemTrans = null;
                    state = State.Move;
                }
            }
        }
    }

    /// <summary>
    /// Samples up to 50 spots within ±2 units of the player horizontally and returns the first with
    /// ground close below it and a clear path from the pet. If none qualifies, it falls back to the
    /// player's position.
    /// </summary>
    Vector3 GetRandomPosNearPlayer()
    {
        Vector3 posToUse = playerTrans.position;


        for (int i = 0; i < 50; i++)
        {
            RaycastHit hit;
            // Each ray starts 0.25 above the player's height and reaches 0.35 down, so only ground
            // between 0.25 above and 0.1 below the player's pivot is accepted.
            var dir = new Vector3(Random.Range(-2f, 2f), 0.25f, Random.Range(-2f, 2f));
            if (Physics.Raycast(playerTrans.position + dir, Vector3.down, out hit, 0.35f, groundMask))
            {
                // The path check stops 0.25 short of the hit point, so the landing ground itself
                // doesn't count as a blocker.
                if (!Physics.Raycast(transform.position, (hit.point - transform.position).normalized, Vector3.Distance(transform.position, hit.point) - 0.25f, groundMask))
                {
                    posToUse = hit.point;
                    return posToUse;
                }
            }
        }

        return posToUse;
    }

    /// <summary>
    /// Each frame covers 20 × deltaTime of the remaining gap, about a third at 60 fps; once within
    /// rangeToStop, control passes to Move.
    /// </summary>
    void UpdateState_Teleporting()
    {
        transform.position = Vector3.Lerp(transform.position, tpPos, 20 * Time.deltaTime);

        if (Vector3.Distance(tpPos, transform.position) < rangeToStop)
        {
            state = State.Move;

        }
    }


    /// <summary>
    /// Opens the summon panel for this pet and sets the interact hint to the localized
    /// "Actions/Vanish" term, with "Vanish" as the fallback text.
    /// </summary>
    public void UpdateTypeTip()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_SummonSlayer(this);

        string _key = "Actions/Vanish";
        string _default = "Vanish";
        string _term = LocalizationManager.GetTranslation_TermIfNull(_key, _default);

        interactable.interactHint = _term;
    }
    public void HideCraftPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Time();
    }
    public enum State
    {
        Idle,
        Move,
        MoveInAir,
        MoveToIdlePoint,
        Teleporting,
        GoingToProp,
    }

    /// <summary>
    /// The key is prefixed with summonNumberIndex, so each summon's remaining time is stored
    /// separately in the same ES3 file.
    /// </summary>
    public void SaveData()
    {
        creatureProperties.es3File.Save(summonInfo.summonNumberIndex + "summon_summonTimeAlive", summonTimeAlive);
    }
    /// <summary>
    /// A missing key yields summonTimeAliveTotal, which gives a full lifetime.
    /// </summary>
    public void LoadData()
    {
        summonTimeAlive = creatureProperties.es3File.Load(summonInfo.summonNumberIndex + "summon_summonTimeAlive", summonTimeAliveTotal);
    }

    Pet pet;
    public bool skill_pickupNearItems;
    public bool skill_breakThings;
}
