/*
 * Runs a usable item while the player holds it. It reads the item's settings from a ConsumableInfo
 * asset and shows how many uses remain. While the left mouse button is held, it fills a progress
 * bar until timeToUseItem has passed, then spends one use. Items with a prefabSpawn are placed on
 * a solid surface found by a short raycast, and a preview bubble marks the spot first; other items
 * take effect at once. Pickup and drop events from the parent Interactable show and hide the UI.
 * The parent object is destroyed once the last use is spent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Consumable : MonoBehaviour
{
    public ItemInfo itemInfo;
    public ConsumableInfo consumableInfo;

    public TextMeshProUGUI usesText;
    public Image progressTimeBar;
    public GameObject progressTimeGroup;

    GameObject parentGO;
    Interactable interactable;
    Interactable_Item interactable_item;

    /// <summary>
    /// uses keeps the configured total and never changes after setup; _uses is the remaining count
    /// that each successful use lowers.
    /// </summary>
    int uses;
    int _uses;

    float currTimeUseItem;

    void Start()
    {
        // Both components must exist on this object or a parent. parentGO is the Interactable's
        // object, the one compared with the held object and destroyed at zero uses.
        interactable = GetComponentInParent<Interactable>();
        interactable_item = GetComponentInParent<Interactable_Item>();
        parentGO = interactable.gameObject;
        interactable.onPickupEvent.AddListener(() => ToggleUsesText_On());
        interactable.onDropEvent.AddListener(() => ToggleUsesText_Off());

        SetUpConsumable();
    }

    public void ToggleUsesText_On()
    {
        usesText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Dropping the item also clears the hold timer, so a half-finished use does not carry over to
    /// the next pickup.
    /// </summary>
    public void ToggleUsesText_Off()
    {
        usesText.gameObject.SetActive(false);
        progressTimeGroup.SetActive(false);
        currTimeUseItem = 0;

    }

    void SetUpConsumable()
    {
        itemInfo = interactable_item.itemInfo;
        uses = consumableInfo.totalUses;
        _uses = uses;
        UpdateUsesText();
    }

    private void Update()
    {
        if (_uses <= 0) return;

        // Everything below runs only while MSMoveObjects reports this item's parent as the object
        // currently held.
        if (MSMoveObjects.instance.tempObject != parentGO) return;

        if (MSMoveObjects.instance.tempObject != null && consumableInfo.prefabSpawn != null)
        {
            RaycastHit hit;
            // The preview ray starts at the camera and reaches 3 units ahead on the Solid layer.
            // UseItem casts from the item's own position, so the bubble and the spawn point can
            // differ.
            if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, 3, LayerMask.GetMask("Solid")))
            {
                MSMoveObjects.instance.placeBubble.gameObject.SetActive(true);
                MSMoveObjects.instance.placeBubble.transform.position = hit.point + consumableInfo.prefabOffset;
            }
            else
            {
                MSMoveObjects.instance.placeBubble.gameObject.SetActive(false);
            }
        }
        else
        {
            MSMoveObjects.instance.placeBubble.gameObject.SetActive(false);
        }

        if (Input.GetKey(KeyCode.Mouse0) && MSMoveObjects.instance.tempObject != null)
        {
            progressTimeGroup.SetActive(true);

            // Holding the button adds frame time to the timer. For example, with timeToUseItem 1
            // at 60 fps, about 60 frames fill the bar. The timer then resets to 0, so a continued
            // hold starts another use.
            currTimeUseItem += Time.deltaTime;
            if (currTimeUseItem >= consumableInfo.timeToUseItem)
            {
                currTimeUseItem = 0;
                UseItem();
            }

            progressTimeBar.fillAmount = currTimeUseItem / consumableInfo.timeToUseItem;
        }
        else
        {
            progressTimeGroup.SetActive(false);
            currTimeUseItem = 0;
        }
    }

    /// <summary>
    /// For placement items, a ray that hits nothing plays a refusal sound and spends no use.
    /// Otherwise the count drops by one, particles, sound and onUseEvent fire, and the holder is
    /// destroyed at zero.
    /// </summary>
    public void UseItem()
    {
        bool prefabSpawned = false;
        if (consumableInfo.prefabSpawn != null)
        {
            RaycastHit hit;
            Physics.Raycast(transform.position, Camera.main.transform.forward, out hit, 3, LayerMask.GetMask("Solid"));

            if (hit.collider != null)
            {
                prefabSpawned = true;
                Instantiate(consumableInfo.prefabSpawn, hit.point + consumableInfo.prefabOffset, Quaternion.identity);
                MSMoveObjects.instance.placeBubble.gameObject.SetActive(false);
            }
            else
            {
                AudioManager2.instance.PlaySound("Player_CantPlaceConsumable");
            }
        }

        if (consumableInfo.prefabSpawn == null || prefabSpawned)
        {
            _uses -= 1;
            UpdateUsesText();
            progressTimeGroup.SetActive(false);

            if (_uses <= 0)
            {
                // Destroy takes effect at the end of the frame, so the particles, sound and event
                // below still run on the last use.
                Destroy(parentGO);
            }

            if (consumableInfo.useParticles != null)
            {
                Instantiate(consumableInfo.useParticles, transform.position, Quaternion.identity);
            }
            AudioManager2.instance.PlaySound(consumableInfo.sfx_onUse);
            consumableInfo.onUseEvent.Invoke();
        }

    }

    /// <summary>
    /// When the item has a single use in total, the count text stays blank; otherwise it shows the
    /// remaining uses.
    /// </summary>
    private void UpdateUsesText()
    {
        if (uses == 1)
        {
            usesText.text = string.Empty;
        }
        else
        {
            usesText.text = _uses.ToString();
        }
    }


}
