/*
 * Controls a flying pet bird by steering its Rigidbody with per-frame forces toward a target point
 * and blending its facing between a side-on flight pose and a camera-facing upright pose. Update
 * first checks the staying flag, which freezes the bird in a perched pose; otherwise it dispatches
 * on state to one per-state routine. Move hovers at random points around the player, settles into
 * Idle once the player stands still on ground, teleports when too far away and, with the skill
 * enabled, diverts to GoingToItem. The public actions (Action_Stay, Action_Follow,
 * InteractWithPet, SitNextToBedToSleep) change state, staying or pet.stay. The routines all share
 * idlePos, landed and the timers.
 */
using Newtonsoft.Json.Bson;
using TelviVel.FirstPersonController;
using Unity.IO.LowLevel.Unsafe;
using UnityEngine;

public class PetAI_Fly : MonoBehaviour
{
    /// <summary>
    /// Scaled by Time.deltaTime inside every AddForce call, so at 60 fps a value of 10 pushes with
    /// about 0.17 per frame.
    /// </summary>
    public float speed = 10f;
    /// <summary>
    /// Distance at which Move stops pushing toward its hover point and Teleporting hands back to
    /// Move.
    /// </summary>
    public float rangeToStop = 0.5f;
    /// <summary>
    /// While the player is farther than this, Move picks a new hover point around the player on
    /// every frame.
    /// </summary>
    public float rangeToFollow = 2f;
    /// <summary>
    /// Beyond this distance Move switches to Teleporting, but only if the player is standing on
    /// groundMask.
    /// </summary>
    public float maxRangeToTP = 10;
    public float rotSpeed = 10f;

    Animator anim;
    Rigidbody rb;
    public Transform checkGroundTrans;
    /// <summary>
    /// Read by Update's switch; changed by the state routines and by the public actions.
    /// </summary>
    public State state;

    public enum State
    {
        Idle,
        Move,
        MoveToIdlePoint,
        Teleporting,
        GoingToStay,
        GoingToItem,
        GoingToBed,
        FlyAway
    }
    public LayerMask groundMask;

    Transform playerTrans;
    private Vector3 tpPos;
    private Vector3 idleMovePos;
    /// <summary>
    /// Countdown in Move; when it drops below zero a new hover point is rolled and the countdown
    /// restarts from a value inside minMaxIdle.
    /// </summary>
    public float idleTime;

    public SpriteRenderer sp;

    /// <summary>
    /// x and y bound the random hover duration in seconds; the slider limits both to 0..6.
    /// </summary>
    [MinMaxSlider(0, 6)]
    public Vector2 minMaxIdle;
    Camera cam;
    public Transform group;

    /// <summary>
    /// Either 0 or 180, rolled with each new hover point and applied as the group's yaw while
    /// hovering or landing, so the sprite faces one side or the other.
    /// </summary>
    int extraRot;

    /// <summary>
    /// Seconds the player has stood still within rangeToFollow; Move resets it to 0 as soon as the
    /// player moves.
    /// </summary>
    public float timeToIdle;

    /// <summary>
    /// Ground point returned by GetRandomPosNearPlayer; it is the landing target for Idle,
    /// GoingToStay and GoingToBed.
    /// </summary>
    Vector3 idlePos;
    public bool landed;
    public Sprite landedSprite;
    public Sprite sleepSprite;
    public Animator birdAnim;

    /// <summary>
    /// Stillness threshold that timeToIdle must reach; it starts at 3 and is re-rolled to 3..5
    /// seconds after each settle or stay.
    /// </summary>
    float timeToWaitToIdle;
    public AudioSource sfx_Fly;

    public Interactable interactable;

    public float timeToSearchItems;
    public LayerMask itemDetectionMask;
    public Transform itemTrans;

    /// <summary>
    /// When true, Update skips the state switch entirely and only holds the perched pose.
    /// </summary>
    bool staying;

    /// <summary>
    /// Starts at 0, so the first call to UpdateBirdTweet plays a tweet right away.
    /// </summary>
    float timeToTweet;

    public bool skill_pickupNearItems;
    public bool skill_breakThings;
    Pet pet;
    private void Start()
    {
        pet = GetComponent<Pet>();
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        playerTrans = PlayerGarden.instance.transform;
        cam = Camera.main;
        timeToWaitToIdle = 3;
    }
    private void Update()
    {
        if (staying)
        {
            // Group yaw eases back to 0, and the body copies only the camera's yaw, so the perched
            // sprite stays upright while facing the view.
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
            transform.rotation = cam.transform.rotation;
            transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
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
            case State.MoveToIdlePoint:
                UpdateState_MoveToIdlePoint();
                break;
            case State.Teleporting:
                UpdateState_Teleporting();
                break;
            case State.GoingToStay:
                UpdateState_GoingToStay();
                break;
            case State.GoingToItem:
                UpdateState_GoingToItem();
                break;
            case State.GoingToBed:
                UpdateState_GoingToBed();
                break;
            case State.FlyAway:
                UpdateState_FlyAway();
                break;
        }
    }

    /// <summary>
    /// Flies toward idlePos until within 0.5, then hovers and lands; it leaves for Move whenever
    /// the player gets more than 4 units away.
    /// </summary>
    void UpdateState_Idle()
    {
        if(Vector3.Distance(idlePos, transform.position) > 0.5f)
        {
            Vector3 dir = (idlePos - transform.position).normalized;
            Quaternion lookDir = Quaternion.LookRotation(dir);

            // Force is applied only while farther than 0.5, so the final approach below that
            // distance runs on leftover momentum.
            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * rotSpeed);
            // A group yaw of 90 turns the sprite side-on while flying.
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 90, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            if (!landed)
            {
                group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, extraRot, 0), Time.deltaTime * rotSpeed);
                transform.rotation = cam.transform.rotation;
                Quaternion newRot = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                // The rotation was just set to the camera's, so this blends from that toward
                // yaw-only by dt*1.5; at 60 fps t is 0.025, leaving nearly the full camera tilt
                // for that frame.
                transform.rotation = Quaternion.Lerp(transform.rotation, newRot, Time.deltaTime * 1.5f);

                // Landing needs 0.35, which is tighter than the 0.5 no-force band, so the bird
                // lands only if its drift carries it closer.
                if (Vector3.Distance(idlePos, transform.position) < 0.35f)
                {
                    landed = true;
                    sp.sprite = landedSprite;
                    birdAnim.enabled = false;
                    // Sleeping the body removes residual velocity so the landed bird stays put.
                    rb.Sleep();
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

        // The hard-coded 4 here is independent of rangeToFollow, and it clears landed even if the
        // bird had already perched.
        if (Vector3.Distance(playerTrans.position, transform.position) > 4f)
        {
            timeToIdle = 0;
            state = State.Move;
            landed = false;
            birdAnim.enabled = true;
            sfx_Fly.Play();
            // 5% chance of an extra flap sound when taking off again.
            if (Random.value < 0.05f)
            {
                AudioManager2.instance.PlaySound_Local("Bird_Fly", transform.position, 1f, 6f);
            }
        }
        UpdateBirdTweet();
    }

    /// <summary>
    /// Same approach-and-land as Idle, except it lands at 0.32, sets staying (which stops all
    /// further state updates) and never checks player distance.
    /// </summary>
    void UpdateState_GoingToStay()
    {
        if (Vector3.Distance(idlePos, transform.position) > 0.5f)
        {
            Vector3 dir = (idlePos - transform.position).normalized;
            Quaternion lookDir = Quaternion.LookRotation(dir);

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 90, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            if (!landed)
            {
                group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, extraRot, 0), Time.deltaTime * rotSpeed);
                transform.rotation = cam.transform.rotation;
                Quaternion newRot = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                transform.rotation = Quaternion.Lerp(transform.rotation, newRot, Time.deltaTime * 1.5f);

                if (Vector3.Distance(idlePos, transform.position) < 0.32f)
                {
                    landed = true;
                    sp.sprite = landedSprite;
                    birdAnim.enabled = false;
                    rb.Sleep();
                    sfx_Fly.Stop();
                    staying = true;
                    UpdateStaySprite();
                }
            }
            else
            {
                group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
                transform.rotation = cam.transform.rotation;
                transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            }
        }
    }
    /// <summary>
    /// Identical to GoingToStay: it lands at idlePos and sets staying.
    /// </summary>
    void UpdateState_GoingToBed()
    {
        if (Vector3.Distance(idlePos, transform.position) > 0.5f)
        {
            Vector3 dir = (idlePos - transform.position).normalized;
            Quaternion lookDir = Quaternion.LookRotation(dir);

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 90, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            if (!landed)
            {
                group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, extraRot, 0), Time.deltaTime * rotSpeed);
                transform.rotation = cam.transform.rotation;
                Quaternion newRot = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                transform.rotation = Quaternion.Lerp(transform.rotation, newRot, Time.deltaTime * 1.5f);

                if (Vector3.Distance(idlePos, transform.position) < 0.32f)
                {
                    landed = true;
                    sp.sprite = landedSprite;
                    birdAnim.enabled = false;
                    rb.Sleep();
                    sfx_Fly.Stop();
                    staying = true;
                    UpdateStaySprite();
                }
            }
            else
            {
                group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
                transform.rotation = cam.transform.rotation;
                transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            }
        }
    }

    /// <summary>
    /// Steers toward the fixed world point (0, 500, 0); nothing in this class moves the bird out of
    /// this state.
    /// </summary>
    void UpdateState_FlyAway()
    {
        Vector3 dir = (new Vector3(0, 500, 0) - transform.position).normalized;
        Quaternion lookDir = Quaternion.LookRotation(dir);

        rb.AddForce(dir * speed * Time.deltaTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * rotSpeed);
        group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 90, 0), Time.deltaTime * rotSpeed);
    }

    /// <summary>
    /// Free hovering around the player; besides steering, it decides on Idle, Teleporting or
    /// GoingToItem.
    /// </summary>
    void UpdateState_Move()
    {
        idleTime -= Time.deltaTime;
        if(idleTime < 0)
        {
            idleTime = Random.Range(minMaxIdle.x, minMaxIdle.y);
            // The offset is -3..3 on x and z and 1..2.5 above the player; mixing int 1 with float
            // 2.5f selects the float overload.
            idleMovePos = playerTrans.transform.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1, 2.5f), Random.Range(-3f, 3f));
            extraRot = Random.value < 0.5f ? 180 : 0;

            if(Random.value < 0.02f)
            {
                AudioManager2.instance.PlaySound_Local("Bird_Tweet", transform.position, 1f, 5f);
            }
        }

        Vector3 dir = (idleMovePos - transform.position).normalized;
        Quaternion lookDir = Quaternion.LookRotation(dir);
        // Inside rangeToStop it stops pushing and turns toward the camera with the rolled
        // extraRot.
        if (Vector3.Distance(idleMovePos, transform.position) > rangeToStop)
        {
            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 90, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, extraRot, 0), Time.deltaTime * rotSpeed);
            transform.rotation = cam.transform.rotation;
            Quaternion newRot = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            transform.rotation = Quaternion.Lerp(transform.rotation, newRot, Time.deltaTime * 1.5f);
        }

        //follow player
        if (Vector3.Distance(playerTrans.position, transform.position) > rangeToFollow)
        {
            // While the player stays out of range this is re-rolled on every frame, pulling the
            // bird back toward them.
            idleMovePos = playerTrans.transform.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1, 2.5f), Random.Range(-3f, 3f));
        }

        //go idle
        else if(FirstPersonController.instance.movement == new Vector3(0, FirstPersonController.instance.movement.y, 0))
        {
            timeToIdle += Time.deltaTime;
            if(timeToIdle >= timeToWaitToIdle)
            {
                // The 0.25 downward ray requires the player to be grounded; if it misses,
                // timeToIdle keeps growing and the bird settles on the first grounded frame.
                if (Physics.Raycast(playerTrans.transform.position, Vector3.down, out RaycastHit hit, 0.25f, groundMask))
                {
                    state = State.Idle;
                    // If no spot is found, this falls back to the player's own position.
                    idlePos = GetRandomPosNearPlayer();
                    timeToWaitToIdle = Random.Range(3, 5f);

                    if (Random.value < 0.02f)
                    {
                        AudioManager2.instance.PlaySound_Local("Bird_Tweet", transform.position, 1f, 5f);
                    }
                }
            }
        }
        else
        {
            timeToIdle = 0;
        }

        //TP
        if (Vector3.Distance(playerTrans.position, transform.position) > maxRangeToTP)
        {
            // Teleport waits until the player is on the ground; until then Move keeps flying
            // normally.
            if (Physics.Raycast(playerTrans.transform.position, Vector3.down, out RaycastHit hit, 0.25f, groundMask))
            {
                tpPos = playerTrans.transform.position + new Vector3(Random.Range(-3f, 3f), Random.Range(1, 2.5f), Random.Range(-3f, 3f));
                // Stops physics velocity so it does not fight the position lerp in
                // UpdateState_Teleporting.
                rb.Sleep();
                state = State.Teleporting;
            }
        }
        else
        {
            // Tweets and item searches run only on frames that did not trigger a teleport.
            UpdateBirdTweet();

            if (skill_pickupNearItems)
            {
                CheckForNearItems();
            }
        }
    }
    /// <summary>
    /// Searches a radius of 8 around the player on the "Coin" layer and, for each hit, casts a ray
    /// from the bird toward it. The first item whose ray first strikes a layer-12 collider becomes
    /// the target; otherwise the state is left unchanged.
    /// </summary>
    void CheckForNearItems()
    {
        timeToSearchItems = 0.5f;
        // The search runs on every Move frame where the skill is enabled.
        Collider[] items = Physics.OverlapSphere(playerTrans.transform.position, 8, LayerMask.GetMask("Coin"));

        foreach (Collider c in items)
        {
            //check if its not blocked
            if (Physics.Raycast(transform.position, (c.transform.position - transform.position).normalized, out RaycastHit hit, 8, itemDetectionMask))
            {
                // If another collider in itemDetectionMask is hit first, that item is skipped.
                if (hit.collider.gameObject.layer == 12)
                {
                    itemTrans = c.transform;
                    state = State.GoingToItem;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Flies to itemTrans; within 0.5 it picks the item up and looks for the next one.
    /// </summary>
    void UpdateState_GoingToItem()
    {
        if(Vector3.Distance(itemTrans.position, transform.position) > 0.5f)
        {
            Vector3 dir = (itemTrans.position - transform.position).normalized;
            Quaternion lookDir = Quaternion.LookRotation(dir);

            rb.AddForce(dir * speed * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookDir, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0, 90, 0), Time.deltaTime * rotSpeed);
        }
        else
        {
            // The bird's transform is passed as the pickup's receiver.
            itemTrans.GetComponent<ItemPrefab>().PickupItemFromPlayer(transform);

            // The rescan uses a "Solid" ray as the blocker test instead of itemDetectionMask; the
            // first unblocked item becomes the new target.
            Collider[] items = Physics.OverlapSphere(playerTrans.transform.position, 8, LayerMask.GetMask("Coin"));

            foreach (Collider c in items)
            {
                //check if its not blocked
                if (!Physics.Raycast(transform.position, (c.transform.position - transform.position).normalized, 8, LayerMask.GetMask("Solid")))
                {
                    itemTrans = c.transform;
                    break;
                }
            }
            // Returns to Move only when the current target is inactive, for example when no new
            // item was chosen and the collected one has been deactivated.
            if (!itemTrans.gameObject.activeSelf)
                state = State.Move;
        }
    }

    /// <summary>
    /// Tries up to 50 random points within 2 units of the player on x and z. Each one needs ground
    /// from 0.25 above to 0.1 below the player's height, plus a clear line from the bird. It
    /// returns the ground point or, failing that, the player's position.
    /// </summary>
    Vector3 GetRandomPosNearPlayer()
    {
        Vector3 pos = playerTrans.transform.position;
        for (int i = 0; i < 50; i++)
        {
            Vector3 rndPos = new Vector3(Random.Range(-2f, 2f), 0.25f, Random.Range(-2f, 2f));
            if (Physics.Raycast(playerTrans.transform.position + rndPos, Vector3.down, out RaycastHit hit, 0.35f, groundMask))
            {
                //check if its not blocked
                if(!Physics.Raycast(transform.position, (hit.point - transform.position).normalized, Vector3.Distance(transform.position, hit.point) - 0.25f, groundMask))
                {
                    pos = hit.point;
                    break;
                }
            }
        }
        return pos;
    }

    void UpdateState_MoveToIdlePoint()
    {
        
    }

    void UpdateBirdTweet()
    {
        timeToTweet -= Time.deltaTime;
        if(timeToTweet <= 0)
        {
            // Int overload with an exclusive max: the next tweet comes 90 to 179 whole seconds
            // later.
            timeToTweet = Random.Range(90, 180);
            AudioManager2.instance.PlaySound_Local("Bird_Tweet", transform.position, 1f, 5f);
        }
    }

    void UpdateState_FollowPlayer()
    {
        if (Vector3.Distance(playerTrans.position, transform.position) > maxRangeToTP)
        {
            if (Physics.Raycast(playerTrans.transform.position, Vector3.down, out RaycastHit hit, 0.25f, groundMask))
            {
                tpPos = hit.point;
                rb.Sleep();
                rb.useGravity = false;
                state = State.Teleporting;
            }
        }
        else
        {
            if (Vector3.Distance(playerTrans.position, transform.position) < rangeToFollow)
            {
                state = State.Move;
            }

            Vector3 dir = (playerTrans.transform.position - transform.position).normalized;
            transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));

            //check ground
            if (Physics.Raycast(checkGroundTrans.position, Vector3.down, 0.25f, groundMask))
            {
                rb.AddForce(dir * speed * Time.deltaTime);
            }
            else
            {
                if (Physics.Raycast(transform.position, Vector3.down, 0.25f, groundMask))
                {
                    rb.Sleep();
                }
            }
        }
    }

    /// <summary>
    /// Moves a fraction dt*20 of the remaining distance each frame; at 60 fps that is one third, so
    /// 12 units becomes 8 after one frame.
    /// </summary>
    void UpdateState_Teleporting()
    {
        transform.position = Vector3.Lerp(transform.position, tpPos, Time.deltaTime * 20f);

        if (Vector3.Distance(tpPos, transform.position) < rangeToStop)
        {
            state = State.Move;
        }
    }

    /// <summary>
    /// If flying, it picks a ground spot. When the spot is the player's position (the fallback),
    /// the stay is cancelled by clearing pet.stay and playing "Cancel". If already landed, it
    /// perches at once. A tweet plays in every case.
    /// </summary>
    public void Action_Stay()
    {
        if (!landed)
        {
            idlePos = GetRandomPosNearPlayer();
            if(idlePos != playerTrans.position)
            {
                state = State.GoingToStay;
                timeToWaitToIdle = Random.Range(3, 5f);
            }
            else
            {
                pet.stay = false;
                AudioManager2.instance.PlaySound("Cancel");
            }
        }
        else
        {
            staying = true;
        }
        AudioManager2.instance.PlaySound_Local("Bird_Tweet", transform.position, 1f, 5f);
    }

    /// <summary>
    /// Clears staying and returns to Idle; landed is left as is, so a perched bird stays down until
    /// the player moves more than 4 away.
    /// </summary>
    public void Action_Follow()
    {
        staying = false;
        state = State.Idle;
        AudioManager2.instance.PlaySound_Local("Bird_Tweet", transform.position, 1f, 5f);
    }

    /// <summary>
    /// An empty hotbar toggles stay. A compatible food feeds the pet only when pet.stay is false,
    /// resetting hunger and using one item. Any other item, or food while staying, toggles stay
    /// instead. A slot with a null itemInfo does nothing.
    /// </summary>
    public void InteractWithPet()
    {
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            pet.ToggleStay();
            UpdateStaySprite();
            UpdateKeyTips();
            return;
        }

        ItemInfo item = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (item != null)
        {
            print(item.itemName);
            bool eat = false;
            for (int i = 0; i < pet.compatibleFoods.Length; i++)
            {
                // The search stops at the first matching ID, whether or not feeding happened.
                if (pet.compatibleFoods[i].itemID == item.itemID)
                {
                    if (pet.stay == false)
                    {
                        //give food to pet
                        pet.currHunger = 0;
                        InventoryManager.instance.RemoveItemFromInv(ItemList.instance.itemList[item.itemID], 1, true);
                        AudioManager2.instance.PlaySound(item.eatSound);
                        Instantiate(pet.particlesHearts, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                        AudioManager2.instance.PlaySound_Local("Bird_Tweet", transform.position, 1f, 5f);
                        anim.Play("Enemy_Hit", -1, 0f);
                        eat = true;
                        SteamIntegration.instance.UnlockAchievement("Friends :D", 88);
                    }
                    break;
                }
            }
            if (!eat)
            {
                pet.ToggleStay();
                UpdateStaySprite();
                UpdateKeyTips();
            }
        }
    }

    /// <summary>
    /// Toggles the main Animator, not birdAnim, and swaps between the sleep and landed sprites
    /// according to pet.stay.
    /// </summary>
    void UpdateStaySprite()
    {
        if (pet.stay)
        {
            sp.sprite = sleepSprite;
            anim.enabled = false;
        }
        else
        {
            sp.sprite = landedSprite;
            anim.enabled = true;
        }
    }

    /// <summary>
    /// Mirrors InteractWithPet's choice for the hint text, but shows "Give Item" only when
    /// currHunger exceeds timeToGetHungry and does not check pet.stay.
    /// </summary>
    public void UpdateKeyTips()
    {
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            // The I2 Localization term is looked up with the English text as its second argument.
            if (pet.stay) interactable.interactHint = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Follow Me", "Follow Me");
            else interactable.interactHint = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Stay", "Stay");
            return;
        }
        ItemInfo item = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (item != null)
        {
            bool eat = false;
            for (int i = 0; i < pet.compatibleFoods.Length; i++)
            {
                if (pet.compatibleFoods[i].itemID == item.itemID)
                {
                    if(pet.currHunger > pet.timeToGetHungry)
                    {
                        interactable.interactHint = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Give Item", "Give Item");
                        eat = true;
                    }
                    break;
                }
            }
            if (!eat)
            {
                if (pet.stay) interactable.interactHint = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Follow Me", "Follow Me");
                else interactable.interactHint = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Stay", "Stay");
            }
        }
    }

    /// <summary>
    /// The bird leaves by switching to FlyAway, announced with a flap and a tweet.
    /// </summary>
    public void SitNextToBedToSleep()
    {
        state = State.FlyAway;
        AudioManager2.instance.PlaySound_Local("Bird_Fly", transform.position, 1f, 6f);
        AudioManager2.instance.PlaySound_Local("Bird_Tweet", transform.position, 1f, 5f);
    }
}
