/*
 * Drives one inventory item card: the hover preview, the tooltip, and clicks that either move the
 * item into an open chest or equip it. Entering a Normal slot turns on the item tooltip and raises
 * the card's canvas above its neighbours. It also hands the item to InventoryManager as both the
 * selected and the hovered item; leaving the slot, or calling ResetSlot, restores the resting sort
 * order. While the card is previewed, Update eases the icon toward the tooltip's finalPos, and
 * otherwise back to its own origin. A left click acts only in Preview with inMenu at 9, while a
 * right click tries to equip in any state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_InvSlot : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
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
    public Image inHotbarImage;
    public Vector2 tooltipSize;
    public Canvas canvas;
    public AnimationCurve rotationCurve;

    private float rotationTime;

    /// <summary>
    /// SetupInfo, pointer exit and ResetSlot draw the card at 2200 minus this value; a slot with 3
    /// sorts at 2197, while any hovered slot jumps to 2205.
    /// </summary>
    [HideInInspector] public int initialSortZ;

    private HorizontalLayoutGroup horizontalLayoutGroup;
    public float animationSpeed = 30;
    /// <summary>
    /// Added to the tooltip's world position when the previewed icon flies toward it.
    /// </summary>
    public Vector3 offset = new Vector3(0f, 0.005f, 0f);

    public UI_InvSlot.State slotState;

    private void Update()
    {

        switch (slotState)
        {
            // Normal brings the icon back to its own origin, tilts the card 10 degrees and
            // restores the icon's scale. Preview moves the icon in world space toward the tooltip,
            // straightens the card and grows the icon to 1.75 times its size.
            case UI_InvSlot.State.Normal:
                this.itemIconImage.rectTransform.localPosition = Vector3.Lerp(this.itemIconImage.rectTransform.localPosition, Vector3.zero, Time.unscaledDeltaTime * this.animationSpeed);
                this.cardMoveTrans.localRotation = Quaternion.Lerp(this.cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * this.animationSpeed);
                this.itemIconImage.transform.localScale = Vector3.Lerp(this.itemIconImage.transform.localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * this.animationSpeed);
                break;
            case UI_InvSlot.State.Preview:
                this.itemIconImage.rectTransform.position = Vector3.Lerp(this.itemIconImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12f);
                this.cardMoveTrans.localRotation = Quaternion.Lerp(this.cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * this.animationSpeed);
                this.itemIconImage.transform.localScale = Vector3.Lerp(this.itemIconImage.transform.localScale, new Vector3(1.75f, 1.75f, 1f), Time.unscaledDeltaTime * this.animationSpeed);
                break;
        }
    }

    /// <summary>
    /// Fills the slot with an item; _inHotbar decides whether the hotbar marker is shown.
    /// </summary>
    public void SetupInfo(ItemInfo _itemInfo, bool _inHotbar)
    {
        itemInfo = _itemInfo;
        this.itemIconImage.sprite = this.itemInfo.itemIcon;
        this.itemIconImage.color = Color.white;
        this.canvas.sortingOrder = 2200 - this.initialSortZ;
        this.inHotbarImage.enabled = _inHotbar;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Left clicks do nothing unless the slot is being previewed, so the card has to be hovered
        // first.
        if (this.slotState == UI_InvSlot.State.Preview && eventData.button == PointerEventData.InputButton.Left)
        {

            //If player is in a chest
            if (PlayerGarden.instance.inMenu == 9)
            {

                //If item can only be crafted once
                if (itemInfo.onlyCanCraftOnce)
                {
                    AudioManager2.instance.PlaySound("Cancel");
                    return;
                }


                if (UI_ChestManager.instance.subChestTypeIndex == 2)
                {
                    //Sub chest 2 only accepts seeds, fertilizer and item 140
                    if (this.itemInfo.itemType != ItemInfo.ItemType.Seed && this.itemInfo.itemType != ItemInfo.ItemType.Fertilizer &&
                    this.itemInfo.itemID != 140)
                    {
                        AudioManager2.instance.PlaySound("Cancel");
                        return;
                    }
                }

                //If the player has pressed the quick stack button or only has 1 of the type in the inv
                if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[itemInfo.itemID] == 1)
                {
                    // The whole stack is sent, because the quantity passed is the full count
                    // stored at itemsInInv[itemID].
                    UI_ChestManager.instance.SendItem_InvToChest(itemInfo, InventoryManager.instance.itemsInInv[itemInfo.itemID]);
                    AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                    UI_Tooltip_Item.instance.ToggleState(false);
                    return;
                }

                // With more than one item and quick stack not held, the splitting menu opens. Its
                // slider is capped at the stack size, and its accept action moves the chosen
                // amount from the inventory to the chest.
                UI_SplittingMenu.instance.ToggleMenu(true, false);
                UI_SplittingMenu.instance.SetupSlider(itemInfo.itemIcon, InventoryManager.instance.itemsInInv[itemInfo.itemID]);
                UI_SplittingMenu.instance.SetupAcceptAction_InvToChest(itemInfo);
                AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                UI_Tooltip_Item.instance.ToggleState(false);
            }

        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (itemInfo.canEquip)
            {
                // No item is passed here; the only item this slot gives InventoryManager is the
                // one handed to SetSelectedItemInfo_On and SetHoveredItem on hover.
                InventoryManager.instance.EquipItemFromRightClick();

                // The hotbar marker is refreshed straight after equipping, from what the toolbar
                // now holds.
                this.inHotbarImage.enabled = ToolsManager.instance.ThereIsItemInToolbar(itemInfo);
            }
            else
            {
                AudioManager2.instance.PlaySound("Cancel");
            }

        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (this.slotState == UI_InvSlot.State.Normal)
        {
            UI_Tooltip_Item.instance.ToggleState(true);
            this.slotState = (UI_InvSlot.State.Preview);
            // 2205 is above every resting slot's 2200 minus initialSortZ as long as initialSortZ
            // is not negative, so the hovered card and its enlarged icon draw on top.
            this.canvas.sortingOrder = 2205;

            InventoryManager.instance.SetSelectedItemInfo_On(itemInfo, this);

            AudioManager2.instance.PlaySound("Inv_PreviewItem");

            InventoryManager.instance.SetHoveredItem(itemInfo);

        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (this.slotState == UI_InvSlot.State.Preview)
        {
            this.rotationTime = 0f;
            this.slotState = UI_InvSlot.State.Normal;
            this.canvas.sortingOrder = 2200 - this.initialSortZ;
            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    /// <summary>
    /// Returns the card to Normal and its resting sort order without touching the tooltip, unlike
    /// the pointer-exit path.
    /// </summary>
    public void ResetSlot()
    {
        this.rotationTime = 0f;
        this.slotState = (UI_InvSlot.State.Normal);
        this.canvas.sortingOrder = 2200 - this.initialSortZ;
    }

    /// <summary>
    /// Lets other code refresh the hotbar marker after the toolbar changes.
    /// </summary>
    public void UpdateHotbarSlotImage()
    {
        this.inHotbarImage.enabled = ToolsManager.instance.ThereIsItemInToolbar(itemInfo);
    }


    //HACK: Too lazy to find out what is problem, yet it works, so gotta call it like this
    private void OnApplicationFocus(bool focus)
    {
        // Losing focus drops the slot back to Normal, so it does not stay in Preview when no
        // pointer-exit arrives; the sort order and tooltip are left as they are.
        if (focus == false)
        {
            slotState = UI_InvSlot.State.Normal;
        }
    }
}
