/*
 * One build card in the build menu. SetInfo fills it with an item icon and picks a background for
 * blocked, built or not-yet-built, and blocked cards show a black silhouette. Hovering switches to
 * Preview, raises the card's canvas, and for unblocked cards shows the builds tooltip and asks
 * InventoryManager to preview by catIndex; leaving reverses this. Update eases icon position, card
 * tilt and icon scale toward the current state's targets using unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using UnityEngine.Events;
using DesignerTools;
using RenderHeads.Media.AVProVideo.Demos;

public class UI_BuildRecipe : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public GardenItemInfo buildInfo;
    public int catIndex;
    
    public Image iconImage;

    public Image slotBGImage;
    public Sprite unlockedSprite;
    public Sprite buildNotBuilt;
    public Sprite blockedSprite;

    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    public Vector3 offset = new Vector3(0 ,0.005f , 0);

    public enum State { Normal, Preview}
    public float animationSpeed = 15f;

    private bool blocked;

    public Canvas canvas;

    [HideInInspector]
    public int initialSortZ;

    public State slotState;

    /// <summary>
    /// Normal returns the icon to its local origin, tilts the card -10 degrees around Z and scales
    /// 1; Preview moves the icon in world space toward the tooltip's finalPos plus offset at a
    /// fixed rate of 12, straightens the card and scales the icon to 1.5.
    /// </summary>
    private void Update() 
    {
        switch (slotState)
        {
            case State.Normal:
                iconImage.rectTransform.localPosition = Vector3.Lerp(iconImage.rectTransform.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * animationSpeed);
                iconImage.transform.localScale = Vector3.Lerp(iconImage.transform.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * animationSpeed);
                break;

            case State.Preview:
                iconImage.rectTransform.position = Vector3.Lerp(iconImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                iconImage.transform.localScale = Vector3.Lerp(iconImage.transform.localScale, new Vector3(1.5f, 1.5f, 1), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    public void SetInfo(GardenItemInfo _buildInfo, bool _blocked , bool _built)
    {
        blocked = _blocked;
        buildInfo = _buildInfo;
        iconImage.sprite = buildInfo.buildIcon;
        iconImage.color = blocked ? Color.black : Color.white;

        // The lower initialSortZ, the higher the card draws: 0 gives 2100, 3 gives 2097, and a
        // hovered card's 2105 sits above both.
        canvas.sortingOrder = 2100 - initialSortZ;

        if(blocked)
        {
            slotBGImage.sprite = blockedSprite;
        }
        else
        {
            if(_built)
            {
                slotBGImage.sprite = unlockedSprite;
            }
            else
            {
                slotBGImage.sprite = buildNotBuilt;
            }
            
        }

    }




    public void OnPointerEnter(PointerEventData eventData)
    {
        if(slotState == State.Normal)
        {
            slotState = State.Preview;

            AudioManager2.instance.PlaySound("Inv_PreviewItem");

            if (!blocked)
            {
                UI_Tooltip_Builds.instance.ToggleState(true);
                InventoryManager.instance.PreviewBuildItem(catIndex);
            }
            
            canvas.sortingOrder = 2105;
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(slotState == State.Preview)
        {
            slotState = State.Normal;

            // HideBuildItem runs even for blocked cards, where no preview was started.
            InventoryManager.instance.HideBuildItem();

            canvas.sortingOrder = 2100 - initialSortZ;

            UI_Tooltip_Builds.instance.ToggleState(false);
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {

        if(!blocked)
        {
            // Selection happens on press rather than release, and blocked cards ignore it.
            InventoryManager.instance.SelectBuildItem(buildInfo, true);
        }


    }

    private void OnApplicationFocus(bool focus)
    {
        // Forcing Normal on focus loss lets the card ease back to its rest pose while the window
        // is inactive.
        if (!focus)
        {
            slotState = State.Normal;
        }
    }
}
