/*
 * Shows one material needed for a research recipe as an icon card. SetupInfo stores the item and
 * shows the icon in colour if its unlocking biome has been reached, or as a black silhouette if
 * not. Hovering switches to Preview, raises the canvas, opens the shared item tooltip and moves
 * the icon toward it. Leaving restores the resting pose and closes the tooltip. Update does the
 * easing with unscaled time, so it also runs while the game is paused.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UI_ResearchMaterialNeeded : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public ItemInfo itemInfo;

    [Space]
    public Image itemIconImage;
    public Transform cardMoveTrans;

    public float animationSpeed = 30;
    public Vector3 offset = new Vector3(0, 0.005f, 0);

    public Canvas canvas;
    [HideInInspector]
    public int initialSortZ;

    public State slotState;
    public enum State
    {
        Normal,
        Preview,
        Selected
    }

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                itemIconImage.rectTransform.localPosition = Vector3.Lerp(itemIconImage.rectTransform.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * animationSpeed);
                itemIconImage.transform.localScale = Vector3.Lerp(itemIconImage.transform.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * animationSpeed);
                break;

            case State.Preview:
                // Moves in world space to the tooltip's finalPos plus offset, at a fixed rate of
                // 12 rather than animationSpeed.
                itemIconImage.rectTransform.position = Vector3.Lerp(itemIconImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                itemIconImage.transform.localScale = Vector3.Lerp(itemIconImage.transform.localScale, new Vector3(1.75f, 1.75f, 1), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    public void SetupInfo(ItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;
        itemIconImage.sprite = itemInfo.itemIcon;

        // The item counts as unlocked when the biome it needs is at or below the highest biome
        // reached. For example, a need of 2 with maxBiomeIndex 3 shows the colour icon.
        if(itemInfo.biomeNeededToUnlockRecipe <= IslandsManager.instance.maxBiomeIndex)
            itemIconImage.color = Color.white;
        else
            itemIconImage.color = Color.black;

        canvas.sortingOrder = 2100 - initialSortZ;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slotState == State.Normal)
        {
            UI_Tooltip_Item.instance.ToggleState(true);

            slotState = State.Preview;

            canvas.sortingOrder = 2105;
            // Uses the same unlock test as SetupInfo. Unlocked items show full details with the
            // held count, looked up in itemsInInv by itemID, while locked items get the hidden
            // tooltip.
            if(itemInfo.biomeNeededToUnlockRecipe <= IslandsManager.instance.maxBiomeIndex)
                UI_Tooltip_Item.instance.SetInfo(itemInfo, InventoryManager.instance.itemsInInv[itemInfo.itemID], false);
            else
                UI_Tooltip_Item.instance.SetInfo_Hide(itemInfo);

            AudioManager2.instance.PlaySound("Inv_PreviewItem");
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            slotState = State.Normal;
            canvas.sortingOrder = 2100 - initialSortZ;

            UI_Tooltip_Item.instance.ToggleState(false);
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            // Drops back to the resting pose when the window loses focus.
            slotState = State.Normal;
        }
    }
}
