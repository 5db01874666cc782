/*
 * Runs a timed summoned pet that follows the player, settles on the ground near them when they
 * stand still, and flies to nearby crafting builds to speed them up. Each frame Update first
 * counts down summonTimeAlive and despawns through DoKill when it runs out; otherwise it calls the
 * handler for the current state. Idle, Move and MoveInAir switch the pet between walking with
 * gravity and flying without it, and each of them calls CheckForNearItems, which can claim a
 * Build_Craft and enter GoingToProp. SaveData and LoadData store the remaining lifetime under a
 * key built from the summon's index.
 */
using I2.Loc;
using TelviVel.FirstPersonController;
using UnityEngine;

public class PetAI_MinionCrafter : MonoBehaviour
{
    public CreatureProperties creatureProperties;
    public SummonInfo summonInfo;
    public GameObject particlesWhenDespawn;
    /// <summary>
    /// Remaining lifetime in seconds, lowered in Update; LoadData replaces it with the saved value
    /// or with summonTimeAliveTotal.
    /// </summary>
    public float summonTimeAlive = 5f;
    public float speed = 10f;
    Animator anim;
    Rigidbody rb;
    public Transform checkGroundTrans;
    public State state;
    /// <summary>
    /// Lifetime LoadData falls back to when the save file has no entry for this summon.
    /// </summary>
    public float summonTimeAliveTotal; 
    public LayerMask groundMask;
    Transform playerTrans;
    Vector3 tpPos;
    /// <summary>
    /// Within this distance MoveInAir stops pushing toward its hover point and Teleporting hands
    /// back to Move.
    /// </summary>
    public float rangeToStop = 0.5f;
    /// <summary>
    /// Past this distance from the player, MoveInAir picks a new hover point and Move takes off.
    /// </summary>
    public float rangeToFollow = 2f;
    public float maxRangeToTP = 10f;
    public float rotSpeed = 10f;
    Vector3 idleMovePos;
    /// <summary>
    /// Countdown in MoveInAir; when it drops below zero a fresh hover point is picked and it resets
    /// to Random.Range(60,60), which yields 60 seconds.
    /// </summary>
    public float idleTime;
    [MinMaxSlider(0f, 6f)]
    public Vector2 minMaxIdle;
    Camera cam;
    public Transform group;
    int extraRot;
    /// <summary>
    /// Seconds the player has stood still while the pet hovers within rangeToFollow; compared with
    /// timeToWaitToIdle to decide when to settle.
    /// </summary>
    public float timeToIdle;
    /// <summary>
    /// Ground point Idle descends to: GetRandomPosNearPlayer's result from MoveInAir, or the pet's
    /// own position when Move reaches the player.
    /// </summary>
    public Vector3 idlePos;
    public enum State
    {
        Idle,
        Move,
        MoveInAir,
        MoveToIdlePoint,
        Teleporting,
        GoingToProp
    }
    public bool landed;
    public Animator wingsAnim;
    public float timeToWaitToIdle;
    public AudioSource sfx_Fly;
    public Interactable interactable;
    public float timeToSearchItems;
    public LayerMask itemDetectionMask;
    public LayerMask propDetectionMask;
    public Transform itemTrans;
    float timeToAttackProp;
    bool staying;
    float timeToTweet;
    Pet pet;
    public bool skill_pickupNearItems;
    public bool skill_breakThings;
    /// <summary>
    /// Countdown to the next line-of-sight check in GoingToProp: 10 seconds when a build is
    /// claimed, then every 5.
    /// </summary>
    float loseTargetTime;
    private void Start()
    {
        pet = GetComponent<Pet>();

        // First wait before settling, drawn from the editor slider range of 0 to 6 seconds.
        timeToWaitToIdle = Random.Range(minMaxIdle.x, minMaxIdle.y);
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        playerTrans = PlayerGarden.instance.transform;
        cam = Camera.main;
    }
    /// <summary>
    /// Spawns the despawn effect and sound, queues the pet for destruction and removes it from the
    /// summons list; Unity's Destroy waits until the end of the frame, so the calls after it still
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
    /// Same as DoKill, plus resetting the interaction name info.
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
        // The lifetime check runs before any state handler, and the return stops a pet already
        // queued for destruction from acting this frame.
        summonTimeAlive -= Time.deltaTime;
        if (summonTimeAlive < 0f)
        {
            DoKill();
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
            case State.Teleporting:
                UpdateState_Teleporting();
                break;
            case State.GoingToProp:
                UpdateState_GoingToProp();
                break;
        }
    }
    void UpdateState_Idle()
    {
        // Still flying and more than 0.5 from idlePos: push toward it. The force is scaled by
        // deltaTime, so speed is per second.
        if (!landed && Vector3.Distance(idlePos, transform.position) > 0.5f)
        {
            Vector3 dir = (idlePos - transform.position).normalized;
            Quaternion lookRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
            rb.AddForce(dir * speed * Time.deltaTime);

            transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
           // Within 0.5 but not yet down: turn the model 180 degrees, face the camera's yaw, and
           // count as landed once within 0.35.
           if (!landed)
           {
                group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 180, 0), Time.deltaTime * rotSpeed);
                transform.rotation = cam.transform.rotation;
                // Keeps only the camera's yaw so the pet stays upright when the player looks up or
                // down.
                transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);

                if (Vector3.Distance(idlePos, transform.position) < .35f)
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
        }

        // A player more than 4 units away pulls the pet out of Idle; Move then takes off if it is
        // in the air or the player is beyond rangeToFollow.
        if (Vector3.Distance(playerTrans.position, transform.position) > 4f)
        {
            timeToIdle = 0;
            state = State.Move;
            rb.useGravity = true;
            idleMovePos = transform.position;
        }

        // The ray starts 0.1 above the pivot and reaches 0.25 down, so ground up to 0.15 below the
        // pivot counts as landing, however far idlePos is.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, .25f, groundMask))
        {
            landed = true;
            wingsAnim.gameObject.SetActive(false);
            rb.Sleep();
            rb.useGravity = true;
            sfx_Fly.Stop();
        }
        CheckForNearItems();
    }
    void UpdateState_MoveInAir()
    {
        idleTime -= Time.deltaTime;
        if (idleTime < 0)
        {
            idleTime = Random.Range(60,60);
            // Hover point offset up to 3 units sideways on x and z and 1 to 2.5 above the player;
            // for a player at (0,0,0) it could be (2.1, 1.8, -0.7).
            idleMovePos = playerTrans.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2.5f), Random.Range(-3f, 3f));
        }
        Vector3 dir = (idleMovePos - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z), Vector3.up);
        if (Vector3.Distance(idleMovePos, transform.position) > rangeToStop)
        {
            Debug.DrawRay(transform.position, dir * 2f, Color.blue);

            rb.AddForce(dir * speed * Time.deltaTime);

            transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else
        {

            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 180, 0), Time.deltaTime * rotSpeed);
            // The rotation is set to the camera's every frame, so the Lerp below starts from it
            // again each time; at 60 fps t is 0.025 and most of the camera's pitch is kept.
            transform.rotation = cam.transform.rotation;

            Quaternion lookCamEuler = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookCamEuler, Time.deltaTime * 1.5f);
        }

        // Beyond rangeToFollow the hover point is redrawn every frame, so the target keeps
        // shifting until the pet is close.
        if (Vector3.Distance(playerTrans.position, transform.position) > rangeToFollow)
        {
            idleMovePos = playerTrans.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2.5f), Random.Range(-3f, 3f));
        }
        else
        {
            // Close to the player and touching ground: fold the wings and walk in Move with
            // gravity.
            if (Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, .25f, groundMask))
            {
                wingsAnim.gameObject.SetActive(false);
                rb.useGravity = true;
                state = State.Move;
                sfx_Fly.Stop();
                return;
            }
            else
            {
                // True when the player's movement has no x or z part, meaning no horizontal input
                // this frame.
                if (FirstPersonController.instance.movement == new Vector3(0, FirstPersonController.instance.movement.y, 0))
                {
                    timeToIdle += Time.deltaTime;
                    if (timeToIdle >= timeToWaitToIdle)
                    {
                        // Settles only when the player is also grounded, probing 0.25 below the
                        // player's pivot.
                        if (Physics.Raycast(playerTrans.position, Vector3.down, out RaycastHit hit, .25f, groundMask))
                        {
                            state = State.Idle;
                            
                            idlePos = GetRandomPosNearPlayer();
                            timeToWaitToIdle = Random.Range(minMaxIdle.x, minMaxIdle.y);
                        }
                    }
                }
                else
                {
                    timeToIdle = 0;
                }
            }
        }

        // Too far from a grounded player: put the body to sleep and glide to a point near the
        // player through Teleporting. The return skips the item search whether or not the teleport
        // starts.
        if (Vector3.Distance(playerTrans.position, transform.position) > maxRangeToTP)
        {
            if (Physics.Raycast(playerTrans.position, Vector3.down, out RaycastHit hit, .25f, groundMask))
            {
                tpPos = playerTrans.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2.5f), Random.Range(-3f, 3f));
                rb.Sleep();
                state = State.Teleporting;
            }
            return;
        }

        CheckForNearItems();
    }
    void UpdateState_Move()
    {
        // Reaching the player switches to Idle at the current spot, but without a return, so the
        // check below can still put the pet back in the air this frame.
        if (Vector3.Distance(transform.position, playerTrans.position) <= 0.5f)
        {
            landed = true;
            idlePos = transform.position;
            state = State.Idle;
        }
        if (!Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, .25f, groundMask) || Vector3.Distance(playerTrans.position, transform.position) > rangeToFollow)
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
            // The target is flattened to the pet's height, so the walking push stays horizontal;
            // it uses a fixed 300 rather than speed.
            Vector3 dir = (new Vector3(playerTrans.position.x, transform.position.y, playerTrans.position.z) - transform.position).normalized;

            rb.AddForce(dir * 300f * Time.deltaTime);

            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
            transform.rotation = cam.transform.rotation;
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
        }
        CheckForNearItems();
    }
    void CheckForNearItems()
    {
        timeToSearchItems -= Time.deltaTime;
        if (timeToSearchItems < 0)
        {
            // Searches again after a random 0 to 1 second, which spreads the physics queries over
            // frames.
            timeToSearchItems = Random.Range(0f, 1f);

            // The 8-unit sphere is centred on the player, not the pet, and only finds colliders on
            // the Build layer.
            Collider[] items = Physics.OverlapSphere(playerTrans.position, 8f, LayerMask.GetMask("Build"));
            foreach (Collider item in items)
            {
                Build_Craft buildCraft = item.GetComponent<Build_Craft>();

                // Only builds no other pet has claimed and that hold a current item qualify.
                if (buildCraft != null && buildCraft.targetGoesToThisItem == null &&  buildCraft.currItem != null)
                {
                    // The first collider the ray hits on propDetectionMask must be on layer 13;
                    // any other hit, or none, skips the build.
                    if (Physics.Raycast(transform.position, (item.transform.position - transform.position).normalized, out RaycastHit hit, 8f, propDetectionMask))
                    {
                        if (hit.collider.gameObject.layer == 13)
                        {
                            itemTrans = item.transform;
                            state = State.GoingToProp;
                            loseTargetTime = 10;
                            wingsAnim.gameObject.SetActive(true);
                            rb.useGravity = false;

                            // Claims the build so other pets skip it; the break keeps the first
                            // qualifying build.
                            buildCraft.targetGoesToThisItem = gameObject;

                            break;
                        }
                    }
                }
            }
        }
    }
    void UpdateState_GoingToProp()
    {
        // Farther than 1 unit: fly toward the build. Within 1 unit: call DoAccelerate every 0.5
        // seconds until it returns false.
        if (Vector3.Distance(itemTrans.position, transform.position) > 1f)
        {
            Vector3 dir = (itemTrans.position - transform.position).normalized;
            Quaternion lookRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            timeToAttackProp -= Time.deltaTime;
            if (timeToAttackProp < 0)
            {
                timeToAttackProp = 0.5f;
                if (!itemTrans.GetComponent<Build_Craft>().DoAccelerate())
                {
                    // Drops the target and goes to Move, which takes off again if the pet is not
                    // on the ground.
                    itemTrans = null;
                    state = State.Move;
                    return;
                }
            }
        }


        loseTargetTime -= Time.deltaTime;
        if (loseTargetTime < 0)
        {
            loseTargetTime = 5;
            // Loses the target only when something on another layer blocks the ray; if the ray
            // hits nothing, the target is kept.
            if (Physics.Raycast(transform.position, (itemTrans.transform.position - transform.position).normalized, out RaycastHit hit, 8f, propDetectionMask))
            {
                if (hit.collider.gameObject.layer != 13)
                {
                    itemTrans = null;
                    state = State.Move;
                }
            }
        }
    }
    /// <summary>
    /// Tries up to 50 spots within 2 units of the player. A spot is kept when a ray from 0.25 above
    /// reaches ground within 0.35 and the path from the pet to it is clear. That path ray stops
    /// 0.25 short so the target ground is not counted. If no spot passes, the player's own position
    /// is returned.
    /// </summary>
    private Vector3 GetRandomPosNearPlayer()
    {
        Vector3 pos = playerTrans.position;
        for (int i = 0; i < 50; i++)
        {
            Vector3 randomPos = new Vector3(Random.Range(-2f, 2f), 0.25f, Random.Range(-2f, 2f));
            if (Physics.Raycast(playerTrans.position + randomPos, Vector3.down, out RaycastHit hit, .35f, groundMask))
            {
                if (!Physics.Raycast(transform.position, (hit.point - transform.position).normalized, Vector3.Distance(transform.position, hit.point) - 0.25f, groundMask))
                {
                    pos = hit.point;
                    break;
                }
            }
        }
        return pos;
    }
    void UpdateState_Teleporting()
    {
        // Moves the transform directly, bypassing the slept rigidbody; at 60 fps the factor is
        // about 0.33, closing a third of the remaining gap each frame.
        transform.position = Vector3.Lerp(transform.position, tpPos, 20 * Time.deltaTime);
        if (Vector3.Distance(tpPos, transform.position) < rangeToStop) state = State.Move;
    }

    public void UpdateTypeTip()
    {
        // Opens the crafter panel for this pet and sets the interact hint to the "Actions/Vanish"
        // translation, falling back to "Vanish" when the term is missing.
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_SummonCrafter(this);
        string s = LocalizationManager.GetTranslation_TermIfNull("Actions/Vanish", "Vanish");
        interactable.interactHint = s;
    }
    public void HideCraftPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Time();
    }

    public void SaveData()
    {
        // The key joins the summon index and a fixed suffix; index 3 gives
        // "3summon_summonTimeAlive", so each summon keeps its own lifetime.
        creatureProperties.es3File.Save(summonInfo.summonNumberIndex.ToString() + "summon_summonTimeAlive", summonTimeAlive);
    }
    public void LoadData()
    {
        summonTimeAlive = creatureProperties.es3File.Load(summonInfo.summonNumberIndex.ToString() + "summon_summonTimeAlive", summonTimeAliveTotal);
    }
}
