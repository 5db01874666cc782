/*
 * Drives one card in the open chest's panel, mirroring the inventory card but reading counts from
 * UI_ChestManager's build_Chest. Hovering shows the tooltip with the chest's quantity and raises
 * the card's sort order. A left click while previewed, with inMenu at 9, moves items from the
 * chest to the inventory, either the whole stack at once or through the splitting menu. Update
 * eases the icon's position and the card's tilt and scale toward the look of the current state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_InvSlotChest : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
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
    /// Cards rest at 2100 minus this value; for 4 that gives 2096, and hovering lifts the card to
    /// 2105.
    /// </summary>
    [HideInInspector] public int initialSortZ;

    private HorizontalLayoutGroup horizontalLayoutGroup;
    public float animationSpeed = 30;
    public Vector3 offset = new Vector3(0f, 0.005f, 0f);

    public UI_InvSlotChest.State slotState;

    private void Update()
    {

        switch (slotState)
        {
            // Normal pulls the icon home, tilts the card 10 degrees and restores scale 1. Preview
            // moves the icon toward the tooltip's finalPos plus offset, straightens the card and
            // scales it to 1.75.
            case UI_InvSlotChest.State.Normal:
                this.itemIconImage.rectTransform.localPosition = Vector3.Lerp(this.itemIconImage.rectTransform.localPosition, Vector3.zero, Time.unscaledDeltaTime * this.animationSpeed);
                this.cardMoveTrans.localRotation = Quaternion.Lerp(this.cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * this.animationSpeed);
                this.cardMoveTrans.localScale = Vector3.Lerp(this.cardMoveTrans.localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * this.animationSpeed);
                break;
            case UI_InvSlotChest.State.Preview:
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
        this.canvas.sortingOrder = 2100 - this.initialSortZ;
    }

    public void OnPointerDown(PointerEventData eventData)
    {

        //If in chest
        if (this.slotState == UI_InvSlotChest.State.Preview && eventData.button == PointerEventData.InputButton.Left && PlayerGarden.instance.inMenu == 9)
        {
            //If the player has pressed the quick stack button or only has 1 of the type in the chest
            if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || UI_ChestManager.instance.build_Chest.GetQuantityFromItem(itemInfo.itemID) == 1)
            {
                // The count is read from the chest again and passed in full, so quick stack asks
                // to move the chest's whole amount of this item.
                UI_ChestManager.instance.SendItem_ChestToInv(itemInfo, UI_ChestManager.instance.build_Chest.GetQuantityFromItem(itemInfo.itemID));
                AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                UI_Tooltip_Item.instance.ToggleState(false);
                return;
            }

            // With more than one item and quick stack not held, the splitting menu opens with its
            // slider capped at the chest's count. Its accept action is set to move the chosen
            // amount from the chest to the inventory.
            UI_SplittingMenu.instance.ToggleMenu(true, false);
            UI_SplittingMenu.instance.SetupSlider(itemInfo.itemIcon, UI_ChestManager.instance.build_Chest.GetQuantityFromItem(itemInfo.itemID));
            UI_SplittingMenu.instance.SetupAcceptAction_ChestToInv(itemInfo);
            AudioManager2.instance.PlaySound("Inv_ChangeCategory");
            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (this.slotState == UI_InvSlotChest.State.Normal)
        {
            UI_Tooltip_Item.instance.ToggleState(true);
            // The tooltip shows how many of the item the chest holds, not how many the inventory
            // holds.
            UI_Tooltip_Item.instance.SetInfo(itemInfo, UI_ChestManager.instance.build_Chest.GetQuantityFromItem(itemInfo.itemID), false);
            this.slotState = (UI_InvSlotChest.State.Preview);
            this.canvas.sortingOrder = 2105;
            AudioManager2.instance.PlaySound("Inv_PreviewItem");
            InventoryManager.instance.SetHoveredItem(itemInfo);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (this.slotState == UI_InvSlotChest.State.Preview)
        {
            this.rotationTime = 0f;
            this.slotState = UI_InvSlotChest.State.Normal;
            this.canvas.sortingOrder = 2100 - this.initialSortZ;
            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    /// <summary>
    /// Returns the card to Normal and its resting order without hiding the tooltip.
    /// </summary>
    public void ResetSlot()
    {
        this.rotationTime = 0f;
        this.slotState = (UI_InvSlotChest.State.Normal);
        this.canvas.sortingOrder = 2100 - this.initialSortZ;
    }

    //HACK: Too lazy to find out what is problem, yet it works, so gotta call it like this
    private void OnApplicationFocus(bool focus)
    {
        // Losing focus drops the slot back to Normal so that it does not stay in Preview.
        if (focus == false)
        {
            slotState = UI_InvSlotChest.State.Normal;
        }
    }
}
