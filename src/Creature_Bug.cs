/*
 * Ground bug that wanders with Rigidbody forces and can be caught by the player. In Idle it waits
 * a random time, then picks a point by casting down from 100 units above a random x/z offset. Walk
 * turns and pushes toward that point, pushing upward instead while something within 1 unit blocks
 * the way. It returns to Idle on arrival or once the walk timer reaches 10 s. CaptureBug can
 * switch to the needed tool when upgrade 21 is owned. It then rolls a chance that grows with tool
 * efficiency and with failed tries; success puts bugItemInfo into the inventory, and failure
 * knocks the bug aside.
 */
using UnityEngine;

public class Creature_Bug : MonoBehaviour
{
    public State state;

    public LayerMask groundMask;

    public float rotSpeed;
    public float speed = 10;
    public float rangeToMove = 5;
    public int biomeIndex;

    public ItemInfo bugItemInfo;
    public GameObject captureParticles;

    public Vector3 posToGo;

    public float _timeToIdle;
    [MinMaxSlider(0.25f, 30f)]
    public Vector2 minMaxWaitToIdle;

    public Vector3 moreOffset = new Vector3(0, 0.5f, 0);
    public Interactable interactable;

    Rigidbody rb;
    float timeResetRB;
    /// <summary>
    /// Each failed attempt with the right tool adds 0.05 to the capture chance; the count persists
    /// for this bug's lifetime.
    /// </summary>
    float tries;
    /// <summary>
    /// This timer is reset only when it reaches 10, not on arrival, so time spent walking adds up
    /// across walks until a walk is cut off.
    /// </summary>
    public float timeToResetDestination;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
    }

    void Update()
    {
        switch (state)
        {
            case State.Idle:
                UpdateState_Idle();
                break;
            case State.Walk:
                UpdateState_Walk();
                break;
        }
    }

    private void UpdateState_Idle()
    {
        _timeToIdle -= Time.deltaTime;
        if (_timeToIdle <= 0)
        {
            _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
            posToGo = GetRandomPos();
            Vector3 dirToLook = (posToGo - transform.position).normalized;
            Quaternion rot = Quaternion.LookRotation(dirToLook);
            // Lerp with frame time here turns only partway toward the target; Walk keeps turning
            // each frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * rotSpeed);

            state = State.Walk;
        }
    }

    private void UpdateState_Walk()
    {
        // Arrival does not return, so this frame still applies one more push.
        if (Vector3.Distance(transform.position, posToGo) <= 0.5f)
        {
            state = State.Idle;
        }

        Vector3 dir = (posToGo - transform.position).normalized;

        if (!Physics.Raycast(transform.position, dir, 1, groundMask))
        {
            Quaternion rot = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * rotSpeed);

            rb.AddForce((dir * speed) * Time.deltaTime);

            timeToResetDestination += Time.deltaTime;
            if (timeToResetDestination >= 10)
            {
                timeToResetDestination = 0;
                state = State.Idle;
            }
        }
        else
        {
            Quaternion rot = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * rotSpeed);

            rb.AddForce((Vector3.up * speed) * Time.deltaTime);

            timeToResetDestination += Time.deltaTime;
            if (timeToResetDestination >= 10)
            {
                timeToResetDestination = 0;
                state = State.Idle;
            }
        }
    }

    /// <summary>
    /// Makes up to 20 tries, starting 100 units above a random offset. The ray length is 120, so
    /// surfaces down to 20 units below the bug count. The first hit plus moreOffset is the target;
    /// with no hit, the current position is returned.
    /// </summary>
    Vector3 GetRandomPos()
    {
        Vector3 res = transform.position;

        for (int i = 0; i < 20; i++)
        {
            RaycastHit hit;
            Vector3 randPos = new Vector3(Random.Range(-rangeToMove, rangeToMove), 100, Random.Range(-rangeToMove, rangeToMove));
            Debug.DrawRay(transform.position + randPos, Vector3.down * 101, Color.red, 10);
            if (Physics.Raycast(transform.position + randPos, Vector3.down, out hit, 120, groundMask))
            {
                Debug.DrawRay(transform.position + randPos, Vector3.down * 101, Color.green, 10);
                res = hit.point + moreOffset;
                break;
            }
        }

        return res;
    }

    public void ResetRB()
    {
        timeResetRB = 0.3f;
        rb.Sleep();
    }

    bool CheckCorrectTool()
    {
        return (InventoryManager.instance.toolIndex == 5);
    }

    public void CaptureBug()
    {
        // With upgrade 21, a missing or wrong tool makes the bug look up the hotbar slot of tool 5
        // and switch to it if found, so the check below can pass in the same call.
        if (UpgradesData.instance.GetUpgrade_Bool(21))
        {
            if (InventoryManager.instance.toolIndex == -1 || !CheckCorrectTool())
            {
                int codeToolPentacill = ToolsManager.instance.GetToolHotbarSlotIndex(5);

                if (codeToolPentacill != -1)
                {
                    InventoryManager.instance.ChangeSlotByCode(codeToolPentacill);
                }
            }
        }

        if (CheckCorrectTool())
        {
            float eff = 0;
            if (InventoryManager.instance.toolItemInfo != null)
            {
                eff = InventoryManager.instance.toolItemInfo.efficiency * 0.1f;
            }
            else
            {
                eff = 0;
            }

            // Success needs Random.value above 1 minus (efficiency × 0.1 + tries × 0.05). For
            // example, efficiency 3 after 2 failures gives a threshold of 0.6, about a 40% chance.
            // With efficiency 0 and no tries, the chance is practically zero.
            if (Random.value > 1 - (eff + (tries * 0.05f)))
            {
                Destroy(gameObject);
                // Destroy is deferred to the end of the frame, so the item, particles, sound and
                // hint cleanup below still run.
                InventoryManager.instance.AddItemToInv(bugItemInfo, 1, true);
                Instantiate(captureParticles, transform.position, Quaternion.identity);
                AudioManager2.instance.PlaySound_Local("Creature_CaptureBug", transform.position, 1, 5);
                InteractManager.instance.DeleteKeyTips();
            }
            else
            {
                // The impulse is multiplied by frame time, so the knock's strength varies with
                // frame rate.
                rb.AddForce(new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.25f, 0.25f), Random.Range(-0.5f, 0.5f)) * 250 * Time.deltaTime, ForceMode.Impulse);
                AudioManager2.instance.PlaySound("Creature_CaptureBugFail");
                tries++;
            }

        }
        else
        {
            rb.AddForce(new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.25f, 0.25f), Random.Range(-0.5f, 0.5f)) * 250 * Time.deltaTime, ForceMode.Impulse);
            AudioManager2.instance.PlaySound("Creature_CaptureBugFail");
        }
    }

    /// <summary>
    /// Without the right tool, the hint is the translated "Need tool in hand:" followed by the
    /// translated name of entry 44 in ItemList; with the tool, it is the fixed text "Try capture".
    /// </summary>
    public void UpdateKeyTips()
    {
        if (!CheckCorrectTool())
        {
            string you = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Need tool in hand:", "Need tool in hand:");
            string exe = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + ItemList.instance.itemList[44].itemName, ItemList.instance.itemList[44].itemName);
            interactable.interactHint = you + " " + exe;
            return;
        }
        else
        {
            interactable.interactHint = "Try capture";
        }
    }


    public enum State
    {
        Idle,
        Walk,
    }
}
