/*
 * Drives one card in the backpack panel. Hovering previews the item with its backpack quantity,
 * and a left click during preview drops the whole stack into the current mine room. The drop point
 * comes from GetRandomPointAroundPlayer, which returns the player's own position when no ground is
 * found, and OnPointerDown treats that value as a refusal. On success the stack is removed through
 * InventoryManager, and an ItemPrefabInMine is spawned with the removed quantity under
 * MineManager's current room. The backpack panel is then rebuilt.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_InvSlotBackpack : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{

    public enum State
    {
        Normal,
        Preview,
        Selected
    }

    public ItemInfo itemInfo;

    [Space] public TextMeshProUGUI quantityText;
    public Image itemIconImage;
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;
    public Vector2 tooltipSize;
    public Canvas canvas;
    public AnimationCurve rotationCurve;

    private float rotationTime;

    /// <summary>
    /// Prefab that is instantiated to represent a dropped stack in the world.
    /// </summary>
    public ItemPrefabInMine itemPrefabInMine;

    [HideInInspector] public int initialSortZ;

    private HorizontalLayoutGroup horizontalLayoutGroup;
    public float animationSpeed = 30;
    public Vector3 offset = new Vector3(0f, 0.005f, 0f);

    public UI_InvSlotBackpack.State slotState;

    private void Awake()
    {
        this.horizontalLayoutGroup = this.transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    private void Update()
    {

        switch (slotState)
        {
            // Unlike UI_InvSlot, the scale here is applied to cardMoveTrans, so the whole card
            // grows in Preview rather than only the icon.
            case UI_InvSlotBackpack.State.Normal:
                this.itemIconImage.rectTransform.localPosition = Vector3.Lerp(this.itemIconImage.rectTransform.localPosition, Vector3.zero, Time.unscaledDeltaTime * this.animationSpeed);
                this.cardMoveTrans.localRotation = Quaternion.Lerp(this.cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * this.animationSpeed);
                this.cardMoveTrans.localScale = Vector3.Lerp(this.cardMoveTrans.localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * this.animationSpeed);
                break;
            case UI_InvSlotBackpack.State.Preview:
                this.itemIconImage.rectTransform.position = Vector3.Lerp(this.itemIconImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12f);
                this.cardMoveTrans.localRotation = Quaternion.Lerp(this.cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * this.animationSpeed);
                this.cardMoveTrans.localScale = Vector3.Lerp(this.cardMoveTrans.localScale, new Vector3(1.75f, 1.75f, 1f), Time.unscaledDeltaTime * this.animationSpeed);
                break;
        }
    }

    public void SetupInfo(ItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;
        this.itemIconImage.sprite = this.itemInfo.itemIcon;
        this.itemIconImage.color = Color.white;
        // Backpack cards rest at 2100 minus initialSortZ and rise to 2105 on hover, below the 2200
        // range used by inventory slots.
        this.canvas.sortingOrder = 2100 - this.initialSortZ;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (this.slotState == UI_InvSlotBackpack.State.Preview && eventData.button == PointerEventData.InputButton.Left)
        {

            // The point is picked before anything is removed, so a failed search leaves the
            // backpack untouched.
            Vector3 randomPoint = this.GetRandomPointAroundPlayer();

            //If point is equal to player position, there's no solid around player, so don't let it go through
            if (randomPoint == PlayerGarden.instance.transform.position)
            {
                AudioManager2.instance.PlaySound("Cancel");
                return;
            }

            UI_Tooltip_Item.instance.ToggleState(false);

            //Remove from inv
            int removedQuantity = InventoryManager.instance.RemoveItemFromBackpack(itemInfo.itemID);

            //Spawn it in the mine as a itemprefab
            ItemPrefabInMine currItem = Object.Instantiate(itemPrefabInMine, randomPoint, Quaternion.identity);
            // The spawned item gets the count that RemoveItemFromBackpack returned, so it carries
            // the whole stack that left the backpack.
            currItem.SetupItemInfo(itemInfo, removedQuantity);
            currItem.transform.SetParent(MineManager.instance.currRoomInWorld.transform);

            // The panel is rebuilt after the removal so that it reflects the new backpack
            // contents.
            InventoryManager.instance.UpdateBackpackPanel();

            AudioManager2.instance.PlaySound("Inv_ChangeCategory");

        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (this.slotState == UI_InvSlotBackpack.State.Normal)
        {
            UI_Tooltip_Item.instance.ToggleState(true);
            // The tooltip is filled with the count from the backpack rather than from the main
            // inventory.
            UI_Tooltip_Item.instance.SetInfo(itemInfo, InventoryManager.instance.GetQuantityFromItemInBackpack(itemInfo.itemID), false);
            this.slotState = (UI_InvSlotBackpack.State.Preview);
            this.canvas.sortingOrder = 2105;
            AudioManager2.instance.PlaySound("Inv_PreviewItem");

            InventoryManager.instance.SetHoveredItem(itemInfo);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (this.slotState == UI_InvSlotBackpack.State.Preview)
        {
            this.rotationTime = 0f;
            this.slotState = UI_InvSlotBackpack.State.Normal;
            this.canvas.sortingOrder = 2100 - this.initialSortZ;
            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    public void ResetSlot()
    {
        this.rotationTime = 0f;
        this.slotState = (UI_InvSlotBackpack.State.Normal);
        this.canvas.sortingOrder = 2100 - this.initialSortZ;
    }


    /// <summary>
    /// Tries up to 30 random spots within 2 units of the player on the horizontal plane. For each,
    /// it casts a 2.5-unit ray down from 2 units above the spot against the Solid layer, so ground
    /// from 2 above to 0.5 below the player's height counts. For a player at (10, 0, 5) and an
    /// offset of (1.2, 0, -0.7), the ray starts at (11.2, 2, 4.3) and reaches y = -0.5. The first
    /// hit point is returned; if all 30 tries miss, the player's position comes back unchanged.
    /// </summary>
    private Vector3 GetRandomPointAroundPlayer()
    {

        Vector3 returnPoint = PlayerGarden.instance.transform.position;

        //This runs until a point has been found, Can run up to 30 times before giving up
        int tries = 0;
        while (returnPoint == PlayerGarden.instance.transform.position)
        {
            // Zeroing y flattens the sphere sample, leaving an offset inside a disc of radius 2.
            Vector3 random = Random.insideUnitSphere * 2f;
            random.y = 0f;

            // Shows in the editor's Scene view, where each tried ray stays drawn in red for ten
            // seconds.
            Debug.DrawRay(PlayerGarden.instance.transform.position + random + new Vector3(0, 2, 0), Vector3.down * 2.5f,Color.red,10f);

            //If we detect solid where the player is. It doesn't matter what is the Y of the position. as soon as its within x,z raycast
            if (Physics.Raycast(PlayerGarden.instance.transform.position + random + new Vector3(0, 2, 0), Vector3.down, out RaycastHit hit, 2.5f, LayerMask.GetMask("Solid")))
            {
                returnPoint = hit.point;
                break;
            }

            tries++;

            //Max 30 tries
            if (tries >= 30)
            {
                break;
            }
        }

        return returnPoint;
    }

    //HACK: Too lazy to find out what is problem, yet it works, so gotta call it like this
    private void OnApplicationFocus(bool focus)
    {
        // Losing focus drops the slot back to Normal so that it does not stay stuck in Preview;
        // the sort order and tooltip are left unchanged.
        if (focus == false)
        {
            slotState = UI_InvSlotBackpack.State.Normal;
        }
    }
}
