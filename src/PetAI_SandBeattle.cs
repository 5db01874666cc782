/*
 * Drives a summoned beetle pet that follows the player on foot or in flight, grabs nearby coins,
 * hits nearby resource props, and despawns itself after summonTimeAlive seconds. Update calls one
 * handler per frame based on state. Each handler moves the body with Rigidbody forces, eases its
 * rotation, and changes state by writing the field directly, switching the wings object, gravity
 * and the flying sound together. Idle, Move and MoveInAir also call CheckForNearItems. That call
 * can claim a target and switch to GoingToProp or GoingToItem, which share itemTrans and
 * loseTargetTime.
 */
using System;
using TelviVel.FirstPersonController;
using UnityEngine;

public class PetAI_SandBeattle : MonoBehaviour
{
    /// <summary>
    /// Current behaviour. Update runs the handler that matches this value, and a value with no case
    /// there, such as MoveToIdlePoint, runs nothing.
    /// </summary>
    public enum State
    {
        Idle = 0,
        Move = 1,
        MoveInAir = 2,
        MoveToIdlePoint = 3,
        Teleporting = 4,
        GoingToProp = 5,
        GoingToItem = 6
    }

    public SummonInfo summonInfo;

    public GameObject particlesWhenDespawn;

    private Animator anim;

    private Rigidbody rb;

    public Transform checkGroundTrans;

    public State state;

    public LayerMask groundMask;

    private Transform playerTrans;

    /// <summary>
    /// Teleport destination, chosen in MoveInAir as a random offset above and around the player.
    /// </summary>
    private Vector3 tpPos;

    /// <summary>
    /// Flight target for MoveInAir. It is reset to the pet's own position whenever flight or Move
    /// begins from Idle.
    /// </summary>
    private Vector3 idleMovePos;

    /// <summary>
    /// Countdown in MoveInAir; when it drops below zero, a new flight target is chosen.
    /// </summary>
    public float idleTime;

    /// <summary>
    /// Range in seconds from which timeToWaitToIdle is drawn at start and after each switch to
    /// Idle.
    /// </summary>
    [MinMaxSlider(0f, 6f)]
    public Vector2 minMaxIdle;

    private Camera cam;

    public Transform group;

    private int extraRot;

    /// <summary>
    /// Seconds the player has stood still near the flying pet. Idle begins once this reaches
    /// timeToWaitToIdle.
    /// </summary>
    public float timeToIdle;

    /// <summary>
    /// Landing spot that Idle hovers toward.
    /// </summary>
    public Vector3 idlePos;

    /// <summary>
    /// False while Idle is still hovering toward idlePos. It becomes true on arrival or when ground
    /// is found under the pet.
    /// </summary>
    public bool landed;

    public Animator wingsAnim;

    public float timeToWaitToIdle;

    public AudioSource sfx_Fly;

    public Interactable interactable;

    /// <summary>
    /// Countdown between item scans, reset to a random 0 to 1 seconds after each scan.
    /// </summary>
    public float timeToSearchItems;

    public LayerMask itemDetectionMask;

    public LayerMask propDetectionMask;

    /// <summary>
    /// Currently claimed prop or coin, shared by the two target states.
    /// </summary>
    public Transform itemTrans;

    /// <summary>
    /// Interval timer between hits on a prop. It starts at 0, so the first hit lands as soon as the
    /// pet is in range.
    /// </summary>
    private float timeToAttackProp;

    private bool staying;

    private float timeToTweet;

    private Pet pet;

    public bool skill_pickupNearItems;

    public bool skill_breakThings;

    /// <summary>
    /// Line-of-sight recheck timer for the current target: 10 seconds for the first check, then
    /// every 5 seconds.
    /// </summary>
    private float loseTargetTime;

    public float summonTimeAlive = 5f;

    public int damage = 5;

    public float speed = 10f;

    public float rangeToStop = 0.5f;

    public float rangeToFollow = 2f;

    public float maxRangeToTP = 10f;

    public float rotSpeed = 10f;

    /// <summary>
    /// Caches components from this object and the player, which must already exist as
    /// PlayerGarden.instance. Invoke schedules DoKill by name, so the pet despawns after
    /// summonTimeAlive seconds (5 by default) unless destroyed earlier.
    /// </summary>
    private void Start()
    {
        pet = GetComponent<Pet>();
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        playerTrans = PlayerGarden.instance.transform;
        cam = Camera.main;
        timeToWaitToIdle = UnityEngine.Random.Range(minMaxIdle.x, minMaxIdle.y);
        Invoke("DoKill", summonTimeAlive);
    }

    /// <summary>
    /// Spawns the despawn particles and sound at the current position, then destroys the pet.
    /// </summary>
    public void DoKill()
    {
        UnityEngine.Object.Instantiate(particlesWhenDespawn, base.transform.position, Quaternion.identity);
        AudioManager2.instance.PlaySound_Local("Creature_Summon_Despawn", base.transform.position, 1f, 5f);
        UnityEngine.Object.Destroy(base.gameObject);
    }
    


    /// <summary>
    /// Same effects as DoKill, then clears InteractManager's prop name info. Destroy only takes
    /// effect at the end of the frame, so that last call still runs.
    /// </summary>
    public void DoKillByHand()
    {
        UnityEngine.Object.Instantiate(particlesWhenDespawn, base.transform.position, Quaternion.identity);
        AudioManager2.instance.PlaySound_Local("Creature_Summon_Despawn", base.transform.position, 1f, 5f);
        UnityEngine.Object.Destroy(base.gameObject);
        InteractManager.instance.ResetPropNameInfo();
    }

    private void Update()
    {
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
        }
    }

    /// <summary>
    /// Has three phases. While not landed and farther than 0.5 from idlePos, it flies there. Within
    /// 0.5 it turns to face the camera's yaw and lands once inside 0.35. After landing it keeps
    /// facing the camera's yaw.
    /// </summary>
    private void UpdateState_Idle()
    {
        if (!landed && Vector3.Distance(idlePos, base.transform.position) > .5f)
        {
            Vector3 vector5 = (idlePos - base.transform.position).normalized;
            Quaternion to = Quaternion.LookRotation(new Vector3(vector5.x, 0f, vector5.z));
            rb.AddForce(vector5 * speed * Time.deltaTime);
            base.transform.rotation = Quaternion.Lerp(base.transform.rotation, to, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0f, 0f, 0f), Time.deltaTime * rotSpeed);
            Debug.Log(333333);
        }
        else if (!landed)
        {
            Debug.Log(1111111);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0f, 180f, 0f), Time.deltaTime * rotSpeed);
            // Copies the camera rotation and then keeps only its yaw, so the pet stays upright
            // while facing the way the camera looks.
            base.transform.rotation = cam.transform.rotation;
            base.transform.rotation = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y, 0f);
            if (Vector3.Distance(idlePos, base.transform.position) < .35f)
            {
                landed = true;
                wingsAnim.gameObject.SetActive(value: false);
                rb.Sleep();
                rb.useGravity = true;
                sfx_Fly.Stop();
            }
        }
        else
        {
            Debug.Log(2222222);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0f, 0f, 0f), Time.deltaTime * rotSpeed);
            base.transform.rotation = cam.transform.rotation;
            base.transform.rotation = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y, 0f);
        }
        // A player more than 4 units away ends Idle at once, landed or not, and walking starts
        // from here.
        if (Vector3.Distance(playerTrans.position, base.transform.position) > 4f)
        {
            timeToIdle = 0f;
            state = State.Move;
            rb.useGravity = true;
            idleMovePos = base.transform.position;
        }
        // The ray starts 0.1 above the pivot and reaches 0.25 down, so ground up to 0.15 below the
        // pivot counts as landing even before idlePos is reached.
        if (Physics.Raycast(base.transform.position + new Vector3(0f, 0.1f, 0f), Vector3.down, out RaycastHit hitInfo5, 0.25f, groundMask))
        {
            landed = true;
            wingsAnim.gameObject.SetActive(value: false);
            rb.Sleep();
            rb.useGravity = true;
            sfx_Fly.Stop();
        }
        CheckForNearItems();
    }

    /// <summary>
    /// Hovers around the player, lands when it finds ground near a still player, and teleports when
    /// left far behind.
    /// </summary>
    private void UpdateState_MoveInAir()
    {
        idleTime -= Time.deltaTime;
        if (idleTime < 0f)
        {
            idleTime = UnityEngine.Random.Range(60, 60);
            // The offset spans ±3 on x and z and 1 to 2.5 upward, so the target always sits above
            // the player's position.
            idleMovePos = playerTrans.position + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(1f, 2.5f), UnityEngine.Random.Range(-3f, 3f));
        }
        Vector3 vector5 = (idleMovePos - base.transform.position).normalized;
        Quaternion quaternion = Quaternion.LookRotation(new Vector3(vector5.x, 0f, vector5.z));
        // rangeToStop (default 0.5) decides between flying on and hovering in place.
        if (Vector3.Distance(idleMovePos, base.transform.position) > rangeToStop)
        {
            Debug.DrawRay(base.transform.position, vector5 * 2f, Color.blue);
            rb.AddForce(vector5 * speed * Time.deltaTime);
            base.transform.rotation = Quaternion.Lerp(base.transform.rotation, quaternion, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0f, 0f, 0f), Time.deltaTime * rotSpeed);
        }
        else
        {
            // While hovering, the body turns toward the camera's yaw at rate 1.5, slower than
            // rotSpeed, and the inner group eases toward 180 degrees of yaw.
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0f, 180f, 0f), Time.deltaTime * rotSpeed);
            base.transform.rotation = cam.transform.rotation;
            Quaternion to = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y, 0f);
            base.transform.rotation = Quaternion.Lerp(base.transform.rotation, to, Time.deltaTime * 1.5f);
        }
        // Outside rangeToFollow (default 2), a fresh random target is picked every frame until the
        // player is back in range.
        if (Vector3.Distance(playerTrans.position, base.transform.position) > rangeToFollow)
        {
            idleMovePos = playerTrans.position + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(1f, 2.5f), UnityEngine.Random.Range(-3f, 3f));
        }
        else
        {
            // Ground under the pet while the player is close ends flight and hands control to
            // Move.
            if (Physics.Raycast(base.transform.position + new Vector3(0f, 0.1f, 0f), Vector3.down, out _, 0.25f, groundMask))
            {
                wingsAnim.gameObject.SetActive(value: false);
                rb.useGravity = true;
                state = State.Move;
                sfx_Fly.Stop();
                return;
            }
            // True only when the player's x and z movement are both exactly zero; vertical
            // movement is ignored.
            if (FirstPersonController.instance.movement == new Vector3(0f, FirstPersonController.instance.movement.y, 0f))
            {
                timeToIdle += Time.deltaTime;
                // Idle also needs the player standing on ground, checked 0.25 below the player's
                // pivot, so the pet does not settle under a player in mid-air.
                if (timeToIdle >= timeToWaitToIdle && Physics.Raycast(playerTrans.position, Vector3.down, out RaycastHit hitInfo5, 0.25f, groundMask))
                {
                    state = State.Idle;
                    idlePos = GetRandomPosNearPlayer();
                    timeToWaitToIdle = UnityEngine.Random.Range(minMaxIdle.x, minMaxIdle.y);
                }
            }
            else
            {
                timeToIdle = 0f;
            }
        }
        // Beyond maxRangeToTP (default 10), the pet teleports only if the player is grounded;
        // otherwise it keeps flying and skips the item scan.
        if (Vector3.Distance(playerTrans.position, base.transform.position) > maxRangeToTP)
        {
            if (Physics.Raycast(playerTrans.position, Vector3.down, out RaycastHit hitInfo6, 0.25f, groundMask))
            {
                tpPos = playerTrans.position + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(1f, 2.5f), UnityEngine.Random.Range(-3f, 3f));
                rb.Sleep();
                state = State.Teleporting;
            }
        }
        else
        {
            CheckForNearItems();
        }
    }

    /// <summary>
    /// Walks along the ground toward the player and takes off when the ground disappears or the
    /// player moves away.
    /// </summary>
    private void UpdateState_Move()
    {
        // Within 0.5 of the player, it switches to Idle on the spot. The check below still runs in
        // the same frame and can switch to flight instead.
        if (Vector3.Distance(base.transform.position, playerTrans.position) <= .5f)
        {
            landed = true;
            idlePos = base.transform.position;
            state = State.Idle;
        }
        // Flight starts when no ground lies within 0.15 below the pivot or the player is beyond
        // rangeToFollow.
        if (!Physics.Raycast(base.transform.position + new Vector3(0f, .1f, 0f), Vector3.down, out RaycastHit hitInfo5, .25f, groundMask) || Vector3.Distance(playerTrans.position, base.transform.position) > rangeToFollow)
        {
            wingsAnim.gameObject.SetActive(value: true);
            rb.useGravity = false;
            state = State.MoveInAir;
            sfx_Fly.Play();
            landed = false;
            idleMovePos = base.transform.position;
        }
        else
        {
            // The direction is flattened to the pet's own height, so the push is horizontal. It
            // uses a fixed force of 300 instead of speed.
            Vector3 vector5 = (new Vector3(playerTrans.position.x, base.transform.position.y, playerTrans.position.z) - base.transform.position).normalized;
            rb.AddForce(vector5 * 300f * Time.deltaTime);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0f, 0f, 0f), Time.deltaTime * rotSpeed);
            base.transform.rotation = cam.transform.rotation;
            base.transform.rotation = Quaternion.Euler(0f, base.transform.rotation.eulerAngles.y, 0f);
            CheckForNearItems();
        }
    }

    /// <summary>
    /// Limits scans to one per random interval. For example, a reset value of 0.4 means the next
    /// scan runs about 0.4 seconds later.
    /// </summary>
    private void CheckForNearItems()
    {
        timeToSearchItems -= Time.deltaTime;
        if (timeToSearchItems < 0f)
        {
            timeToSearchItems = UnityEngine.Random.Range(0f, 1f);
            DoCheckForNearItems();
        }
    }

    /// <summary>
    /// Searches an 8-unit sphere around the player, not the pet. Props are checked first and coins
    /// only if no prop qualifies. A candidate must be unclaimed, and a ray from the pet toward it
    /// must first hit layer 9 for props or 12 for coins. The first match is claimed and the method
    /// returns true.
    /// </summary>
    private bool DoCheckForNearItems()
    {
        Collider[] array = Physics.OverlapSphere(playerTrans.position, 8f, LayerMask.GetMask("Interact"));
        for (int i = 0; i < array.Length; i++)
        {
            TakeOutResource component = array[i].GetComponent<TakeOutResource>();
            if ((component != null) && component.targetGoesToThisItem == null && Physics.Raycast(base.transform.position, (array[i].transform.position - base.transform.position).normalized, out var hitInfo2, 8f, propDetectionMask) && hitInfo2.collider.gameObject.layer == 9)
            {
                itemTrans = array[i].transform;
                state = State.GoingToProp;
                loseTargetTime = 10f;
                wingsAnim.gameObject.SetActive(value: true);
                rb.useGravity = false;
                component.targetGoesToThisItem = base.gameObject;
                return true;
            }
        }
        Collider[] array2 = Physics.OverlapSphere(playerTrans.position, 8f, LayerMask.GetMask("Coin"));
        for (int j = 0; j < array2.Length; j++)
        {
            ItemPrefab component2 = array2[j].GetComponent<ItemPrefab>();
            if (component2.targetGoesToThisItem == null && Physics.Raycast(base.transform.position, (array2[j].transform.position - base.transform.position).normalized, out var hitInfo3, 8f, itemDetectionMask) && hitInfo3.collider.gameObject.layer == 12)
            {
                itemTrans = array2[j].transform;
                state = State.GoingToItem;
                loseTargetTime = 10f;
                wingsAnim.gameObject.SetActive(value: true);
                rb.useGravity = false;
                component2.targetGoesToThisItem = base.gameObject;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Flies to the claimed coin, picks it up, then tries to chain to another coin nearby.
    /// </summary>
    private void UpdateState_GoingToItem()
    {
        if (Vector3.Distance(itemTrans.position, base.transform.position) > .5f)
        {
            Vector3 vector5 = (itemTrans.position - base.transform.position).normalized;
            Quaternion to = Quaternion.LookRotation(new Vector3(vector5.x, 0f, vector5.z));
            rb.AddForce(vector5 * speed * Time.deltaTime);
            base.transform.rotation = Quaternion.Lerp(base.transform.rotation, to, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0f, 0f, 0f), Time.deltaTime * rotSpeed);
        }
        else
        {
            // After pickup, it retargets to the first coin near the player with no Solid object in
            // the way. That coin is not checked for another claimant. If none is found, itemTrans
            // still points at the picked item.
            itemTrans.GetComponent<ItemPrefab>().PickupItemFromPlayer(base.transform);
            Collider[] array = Physics.OverlapSphere(playerTrans.position, 8f, LayerMask.GetMask("Coin"));
            for (int i = 0; i < array.Length; i++)
            {
                if (!Physics.Raycast(base.transform.position, (array[i].transform.position - base.transform.position).normalized, 8f, LayerMask.GetMask("Solid")))
                {
                    itemTrans = array[i].transform;
                    break;
                }
            }
            // Leaves for Move only when the current target is inactive, as happens when no new
            // coin was found after the pickup.
            if (!itemTrans.gameObject.activeSelf)
            {
                state = State.Move;
            }
        }
        // The target is dropped only when the ray hits something off layer 12. A ray that hits
        // nothing keeps the target.
        loseTargetTime -= Time.deltaTime;
        if (loseTargetTime < 0f)
        {
            loseTargetTime = 5f;
            if (Physics.Raycast(base.transform.position, (itemTrans.transform.position - base.transform.position).normalized, out var hitInfo2, 8f, itemDetectionMask) && hitInfo2.collider.gameObject.layer != 12)
            {
                itemTrans = null;
                state = State.Move;
            }
        }
    }

    /// <summary>
    /// Flies to the claimed prop and hits it on a timer, dropping it when blocked from view.
    /// </summary>
    private void UpdateState_GoingToProp()
    {
        // With no target, for example after the prop is destroyed, it rescans. A successful scan
        // may switch to GoingToItem instead of continuing here.
        if (itemTrans == null && !DoCheckForNearItems())
        {
            state = State.Move;
            return;
        }
        if (Vector3.Distance(itemTrans.position, base.transform.position) > .5f)
        {
            Vector3 vector5 = (itemTrans.position - base.transform.position).normalized;
            Quaternion to = Quaternion.LookRotation(new Vector3(vector5.x, 0f, vector5.z));
            rb.AddForce(vector5 * speed * Time.deltaTime);
            base.transform.rotation = Quaternion.Lerp(base.transform.rotation, to, Time.deltaTime * rotSpeed);
            group.localEulerAngles = Vector3.Lerp(group.localEulerAngles, new Vector3(0f, 0f, 0f), Time.deltaTime * rotSpeed);
        }
        else
        {
            // Hits every 0.5 seconds for damage (default 5). At 60 fps, that is one hit about
            // every 30 frames.
            timeToAttackProp -= Time.deltaTime;
            if (timeToAttackProp < 0f)
            {
                timeToAttackProp = .5f;
                itemTrans.GetComponent<TakeOutResource>().TryTakeOut_General(damage, false, false);
            }
        }
        loseTargetTime -= Time.deltaTime;
        if (loseTargetTime < 0f)
        {
            loseTargetTime = 5f;
            // Same visibility rule as for coins, using the prop mask and layer 9.
            if (Physics.Raycast(base.transform.position, (itemTrans.transform.position - base.transform.position).normalized, out var hitInfo2, 8f, propDetectionMask) && (hitInfo2.collider.gameObject.layer != 9))
            {
                itemTrans = null;
                state = State.Move;
            }
        }
    }

    /// <summary>
    /// Tries up to 50 random points in a 4 by 4 square around the player, starting 0.25 up and
    /// casting 0.35 down. A point counts only if ground is hit there and the straight path from the
    /// pet to it stays clear of ground to within 0.25. If none qualifies, the player's own position
    /// is returned.
    /// </summary>
    private Vector3 GetRandomPosNearPlayer()
    {
        Vector3 result = playerTrans.position;
        for (int i = 0; i < 50; i++)
        {
            Vector3 direction = new Vector3(UnityEngine.Random.Range(-2f, 2f), 0.25f, UnityEngine.Random.Range(-2f, 2f));
            if (Physics.Raycast(playerTrans.position + direction, Vector3.down, out var hitInfo, 0.35f, this.groundMask) && !Physics.Raycast(base.transform.position, (hitInfo.point - base.transform.position).normalized, Vector3.Distance(base.transform.position, hitInfo.point) - 0.25f, this.groundMask))
            {
                result = hitInfo.point;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Moves the transform directly while the body sleeps. The factor 20 × deltaTime covers about a
    /// third of the remaining distance per frame at 60 fps, and the state ends inside rangeToStop.
    /// </summary>
    private void UpdateState_Teleporting()
    {
        base.transform.position = Vector3.Lerp(base.transform.position, tpPos, 20f * Time.deltaTime);
        if (Vector3.Distance(tpPos, base.transform.position) < rangeToStop)
        {
            state = State.Move;
        }
    }


    /// <summary>
    /// Sets the interact hint to the localized "Actions/Vanish" term, using "Vanish" as the
    /// fallback text.
    /// </summary>
    public void UpdateTypeTip()
    {
        var tip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Vanish", "Vanish");
        interactable.interactHint = tip;
    }
}
