/*
 * Drives a summoned helper that follows the player, settles beside them, snaps back when left far
 * behind, and goes after unclaimed resource props or coins near the player until its lifetime runs
 * out and it despawns. Update counts the lifetime down, then runs one handler chosen by the State
 * enum. Each handler moves the Rigidbody with forces and picks the next state by assigning the
 * field, so a change takes effect on the next frame. The handlers share the targets itemTrans,
 * idlePos, idleMovePos and tpPos, the landed flag and several countdown timers. SaveData and
 * LoadData keep only the remaining lifetime between sessions.
 */
using UnityEngine;
using I2.Loc;
using TelviVel.FirstPersonController;

public class PetAI_MinionWorker : MonoBehaviour
{
    /// <summary>
    /// Remaining lifetime in seconds, counted down in Update; when it drops below zero the summon
    /// despawns.
    /// </summary>
    public float summonTimeAlive = 5f;

    public CreatureProperties creatureProperties;
    public SummonInfo summonInfo;
    public GameObject particlesWhenDespawn;

    Animator anim;
    Rigidbody rb;

    public Transform checkGroundTrans;

    public State state;
    public enum State
    {
        Idle,
        Move,
        MoveInAir,
        MoveToIdlePoint,
        Teleporting,
        GoingToProp,
        GoingToItem,
    }

    /// <summary>
    /// Default lifetime given by LoadData when no saved value exists for this summon's key.
    /// </summary>
    public float summonTimeAliveTotal;

    public LayerMask groundMask;

    Transform playerTrans;
    Vector3 tpPos;
    Vector3 idleMovePos;

    public float idleTime;
    /// <summary>
    /// Bounds for the random wait a hovering summon needs before it settles, picked in Start and
    /// again after each transition to Idle.
    /// </summary>
    [MinMaxSlider(0f, 6f)]
    public Vector2 minMaxIdle;

    Camera cam;

    //the visual model should be inside an empty so it can be rotate to the right position;
    public Transform group;
    /// <summary>
    /// Model child that is lerped between 0 and 180 degrees of local yaw, so it either faces its
    /// travel direction or turns toward the camera.
    /// </summary>
    int extraRot;

    public float timeToIdle;

    public Vector3 idlePos;

    public bool landed;
    
    public Animator wingsAnim;

    public float timeToWaitToIdle;

    public AudioSource sfx_Fly;

    public Interactable interactable;

    public float timeToSearchItems;
    public LayerMask itemDetectionMask;
    public LayerMask propDetectionMask;

    public Transform itemTrans;

    /// <summary>
    /// Starts at zero, so the first hit on a prop lands as soon as the summon arrives. After that,
    /// hits come every 0.5 seconds.
    /// </summary>
    float timeToAttackProp;

    bool staying;
    float timeToTweet;

    Pet pet;

    public int damage = 5;

    public float speed = 10f;

    public float rangeToStop = 0.5f;
    public float rangeToFollow = 2f;
    public float maxRangeToTP = 10f;

    public float rotSpeed = 10f;

    public bool skill_pickupNearItems;
    public bool skill_breakThings;

    /// <summary>
    /// Countdown to the next line-of-sight check on the current target. A new claim sets it to 10,
    /// and it resets to 5 after each check.
    /// </summary>
    float loseTargetTime;

    // Start is called before the first frame update
    void Start()
    {
        pet = GetComponent<Pet>();

        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        playerTrans = PlayerGarden.instance.transform;

        cam = Camera.main;

        timeToWaitToIdle = Random.Range(minMaxIdle.x, minMaxIdle.y);
    }

    /// <summary>
    /// Despawns on timeout. Destroy is deferred to the end of the frame, so the manager calls after
    /// it still run on this object.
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
    /// Same as DoKill, but also resets the prop name info shown by InteractManager, for a despawn
    /// the player triggers.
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

    // Update is called once per frame
    void Update()
    {
        summonTimeAlive -= Time.deltaTime;

        // The return keeps any state handler from running on a summon that is already being
        // destroyed.
        if(summonTimeAlive < 0)
        {
            DoKill();

            return;
        }

        // A State value with no case here falls to default and does nothing that frame.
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

            case State.GoingToItem:
                UpdateState_GoingToItem();
                break;

            default:
                break;
        }
    }

    void UpdateState_Idle()
    {
        // There are three cases. The summon may still be flying toward idlePos, it may be within
        // 0.5 but not yet down, or it may already be landed.
        if (!landed && Vector3.Distance(idlePos, transform.position) > 0.5f)
        {
            Vector3 dir = (idlePos - transform.position).normalized;
            Quaternion lookRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, Time.deltaTime * rotSpeed);

            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else if(!landed)
        {
            // Near the spot, the model turns 180 degrees to face the camera. It only counts as
            // landed once it is within 0.35.
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 180, 0), Time.deltaTime * rotSpeed);

            // The camera rotation is copied and then flattened to yaw only, so the body never
            // tilts with the camera's pitch.
            transform.rotation = cam.transform.rotation;
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);

            if(Vector3.Distance(idlePos, transform.position) < 0.35f)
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
            print(2222222);

            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);

            transform.rotation = cam.transform.rotation;
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
        }

        // When the player is more than 4 units away, the summon switches to walking. landed is
        // left as it is until Move sends it airborne.
        if (Vector3.Distance(playerTrans.position, transform.position) > 4f)
        {
            timeToIdle = 0f;
            state = State.Move;

            rb.useGravity = true;

            idleMovePos = transform.position;
        }

        // The ray starts 0.1 above the pivot and reaches 0.25 down, so ground up to 0.15 below the
        // pivot counts as landed. For example, with the pivot at y=1.0 the ray spans 1.1 down to
        // 0.85.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, out RaycastHit hit, 0.25f, groundMask))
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

        if(idleTime < 0)
        {
            // Both bounds are equal, so the hover target is re-rolled every 60 seconds while the
            // summon stays near the player.
            idleTime = Random.Range(60, 60);
            // Hover point picked up to 3 units to either side of the player horizontally and 1 to
            // 2.5 above.
            idleMovePos = playerTrans.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2.5f), Random.Range(-3f, 3f));
        }

        Vector3 dir = (idleMovePos - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));

        if (Vector3.Distance(idleMovePos, transform.position) > rangeToStop)
        {
            Debug.DrawRay(transform.position, dir * 2, Color.blue);

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, Time.deltaTime * rotSpeed);

            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            // Once the summon is within rangeToStop of the hover point, it stops pushing and turns
            // its model toward the camera.
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 180, 0), Time.deltaTime * rotSpeed);

            transform.rotation = cam.transform.rotation;

            Quaternion upRot = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            transform.rotation = Quaternion.Lerp(transform.rotation, upRot, Time.deltaTime * 1.5f);
        }

        // While the summon is farther than rangeToFollow, the hover point is re-rolled every
        // frame, which keeps it chasing the player.
        if(Vector3.Distance(playerTrans.position, transform.position) > rangeToFollow)
        {
            idleMovePos = playerTrans.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2.5f), Random.Range(-3f, 3f));
        }
        else
        {
            // Touching ground while near the player hands control to Move. Move sends it straight
            // back to the air if the player moves beyond rangeToFollow.
            if (Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, out RaycastHit hit, 0.25f, groundMask))
            {
                wingsAnim.gameObject.SetActive(false);
                rb.useGravity = true;
                state = State.Move;
                sfx_Fly.Stop();
                return;
            }
            else if (FirstPersonController.instance.movement == new Vector3(0, FirstPersonController.instance.movement.y,0))
            {
                timeToIdle += Time.deltaTime;

                if(timeToIdle >= timeToWaitToIdle)
                {
                    // The summon settles only while the player stands on ground, so idlePos lands
                    // on a real surface.
                    if (Physics.Raycast(playerTrans.position, Vector3.down, out RaycastHit hit2, 0.25f, groundMask))
                    {
                        state = State.Idle;

                        idlePos = GetRandomPosNearPlayer();

                        timeToWaitToIdle = Random.Range(minMaxIdle.x, minMaxIdle.y);
                    }
                }
            }
            else
            {
                timeToIdle = 0f;
            }
        }

        // Beyond maxRangeToTP, the summon teleports only when the player is grounded. It returns
        // either way, so the item scan is skipped that frame.
        if (Vector3.Distance(playerTrans.position, transform.position) > maxRangeToTP)
        {
            if (Physics.Raycast(playerTrans.position, Vector3.down, out RaycastHit hit1, 0.25f, groundMask))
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
        // There is no return here, so the airborne check below can still switch the state to
        // MoveInAir in the same frame.
        if(Vector3.Distance(transform.position, playerTrans.position) <= 0.5f)
        {
            landed = true;
            idlePos = transform.position;
            state = State.Idle;
        }

        // Leaving the ground or falling behind past rangeToFollow switches the summon to flight.
        // Gravity goes off and the wings and fly sound come on.
        if (!Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, out RaycastHit hit, 0.25f, groundMask) || Vector3.Distance(playerTrans.position, transform.position) > rangeToFollow)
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
            // The player's position is flattened to the summon's own height, so walking pushes
            // only horizontally, with a fixed 300 rather than speed.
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
        // Throttles scanning to a random 0 to 1 second interval, so the overlap and raycast work
        // does not run every frame.
        timeToSearchItems -= Time.deltaTime;

        if (timeToSearchItems < 0f)
        {
            timeToSearchItems = Random.Range(0f, 1f);
            DoCheckForNearItems();
        }
    }

    /// <summary>
    /// Scans an 8-unit sphere around the player, not around the summon. Resource props are tried
    /// before coins, and the first visible, unclaimed one is claimed. Writing targetGoesToThisItem
    /// marks it as taken, so other scanners skip it. Returns true only when a target was claimed.
    /// </summary>
    bool DoCheckForNearItems()
    {
        foreach (var item in Physics.OverlapSphere(playerTrans.position, 8f, LayerMask.GetMask("Interact")))
        {
            TakeOutResource res = item.GetComponent<TakeOutResource>();

            if (res != null && res.targetGoesToThisItem == null)
            {
                if (Physics.Raycast(transform.position, (item.transform.position - transform.position).normalized, out RaycastHit hit, 8f, propDetectionMask))
                {
                    // The first collider hit on propDetectionMask must be on layer 9. Otherwise
                    // something else blocks the view and the prop is skipped.
                    if (hit.collider.gameObject.layer == 9)
                    {
                        itemTrans = item.transform;

                        state = State.GoingToProp;

                        loseTargetTime = 10f;

                        wingsAnim.gameObject.SetActive(true);
                        rb.useGravity = false;

                        res.targetGoesToThisItem = gameObject;

                        return true;
                    }
                }
            }
        }

        foreach (var item in Physics.OverlapSphere(playerTrans.position, 8f, LayerMask.GetMask("Coin")))
        {
            ItemPrefab resItem = item.GetComponent<ItemPrefab>();

            if (resItem.targetGoesToThisItem == null)
            {
                if (Physics.Raycast(transform.position, (item.transform.position - transform.position).normalized, out RaycastHit hit, 8f, itemDetectionMask))
                {
                    // Coins use the same visibility rule with itemDetectionMask and layer 12.
                    if (hit.collider.gameObject.layer == 12)
                    {
                        itemTrans = item.transform;

                        state = State.GoingToItem;

                        loseTargetTime = 10f;

                        wingsAnim.gameObject.SetActive(true);
                        rb.useGravity = false;

                        resItem.targetGoesToThisItem = gameObject;

                        return true;
                    }
                }
            }
        }

        return false;
    }

    void UpdateState_GoingToItem()
    {
        if(Vector3.Distance(itemTrans.position, transform.position) > 0.5f)
        {
            Vector3 dir = (itemTrans.position - transform.position).normalized;
            Quaternion lookRot = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, Time.deltaTime * rotSpeed);

            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            // Within 0.5 the coin is picked up. The code then looks for another coin around the
            // player with no Solid collider in between and takes the first one found.
            itemTrans.GetComponent<ItemPrefab>().PickupItemFromPlayer(transform);

            foreach (var item in Physics.OverlapSphere(playerTrans.position, 8f, LayerMask.GetMask("Coin")))
            {
                if (!Physics.Raycast(transform.position, (item.transform.position - transform.position).normalized, 8f, LayerMask.GetMask("Solid")))
                {
                    itemTrans = item.transform;

                    break;
                }
            }

            // The state returns to Move only once the current target is inactive. That happens
            // when no other coin was found to replace the picked-up one.
            if (!itemTrans.gameObject.activeSelf)
            {
                state = State.Move;
            }
        }

        loseTargetTime -= Time.deltaTime;

        if (loseTargetTime < 0)
        {
            loseTargetTime = 5f;

            // Every 5 seconds, the first after 10, the summon drops the target and walks again if
            // the first hit toward it is not on layer 12.
            if (Physics.Raycast(transform.position, (itemTrans.transform.position - transform.position).normalized, out RaycastHit hit, 8f, itemDetectionMask))
            {
                if (hit.collider.gameObject.layer != 12)
                {
                    itemTrans = null;
                    state = State.Move;
                }
            }
        }
    }

    void UpdateState_GoingToProp()
    {
        // A null target, including one already destroyed, triggers an immediate rescan. If nothing
        // is claimed, the summon goes back to Move.
        if(itemTrans == null)
        {
            if(!DoCheckForNearItems())
            {
                state = State.Move;
                return;
            }
        }

        if (Vector3.Distance(itemTrans.position, transform.position) > 0.5f)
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

                // Deals damage to the prop every 0.5 seconds while the summon stays within 0.5 of
                // it.
                itemTrans.GetComponent<TakeOutResource>().TryTakeOut_General(damage, false, false);
            }
        }

        loseTargetTime -= Time.deltaTime;
        if (loseTargetTime < 0)
        {
            loseTargetTime = 5f;

            if (Physics.Raycast(transform.position, (itemTrans.transform.position - transform.position).normalized, out RaycastHit hit, 8f, propDetectionMask))
            {
                if (hit.collider.gameObject.layer != 9)
                {
                    // Losing sight releases the claim on the prop, so another scan can claim it
                    // again.
                    itemTrans.GetComponent<TakeOutResource>().targetGoesToThisItem = null;
                    itemTrans = null;
                    state = State.Move;
                }
            }
        }
    }

    /// <summary>
    /// Tries up to 50 random points within 2 units of the player horizontally. Each is cast from
    /// 0.25 above the player's height down 0.35, so ground from 0.25 above to 0.10 below counts. A
    /// point is kept only if the path from the summon to it is clear, stopping 0.25 short so the
    /// target surface itself does not count as blocking. If every try fails, the player's own
    /// position is returned.
    /// </summary>
    Vector3 GetRandomPosNearPlayer()
    {
        Vector3 newPos = playerTrans.position;

        for (int i = 0; i < 50; i++)
        {
            Vector3 posToTest = new Vector3(Random.Range(-2f, 2f), 0.25f, Random.Range(-2f, 2f));

            if(Physics.Raycast(playerTrans.position + posToTest, Vector3.down, out RaycastHit hit, 0.35f, groundMask))
            {
                if (!Physics.Raycast(transform.position, (hit.point - transform.position).normalized, Vector3.Distance(transform.position, hit.point) - 0.25f, groundMask))
                {
                    newPos = hit.point;
                    break;
                }
            }
        }

        return newPos;
    }

    void UpdateState_Teleporting()
    {
        // Lerp clamps its factor at 1. At 60 fps the factor is about 0.33, so a gap of 10 shrinks
        // to about 6.7 after one frame. At 20 fps or lower the summon snaps straight to tpPos.
        transform.position = Vector3.Lerp(transform.position, tpPos, 20 * Time.deltaTime);

        if (Vector3.Distance(tpPos, transform.position) < rangeToStop)
        {
            state = State.Move;
        }
    }

    /// <summary>
    /// Opens the summon worker panel for this summon and sets the interact hint from the
    /// "Actions/Vanish" localization term.
    /// </summary>
    public void UpdateTypeTip()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_SummonWorker(this);

        string newHintText = LocalizationManager.GetTranslation_TermIfNull("Actions/Vanish", "Vanish");

        interactable.interactHint = newHintText;
    }

    public void HideCraftPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Time();
    }

    public void SaveData()
    {
        // The key starts with the summon's index, for example 3 gives "3summon_summonTimeAlive",
        // so each summon keeps its own saved lifetime.
        creatureProperties.es3File.Save(summonInfo.summonNumberIndex.ToString() + "summon_summonTimeAlive", summonTimeAlive);
    }

    public void LoadData()
    {
        // Easy Save returns the given default when the key is missing, so a summon with no save
        // starts with summonTimeAliveTotal.
        summonTimeAlive = creatureProperties.es3File.Load(summonInfo.summonNumberIndex.ToString() + "summon_summonTimeAlive", summonTimeAliveTotal);
    }
}
