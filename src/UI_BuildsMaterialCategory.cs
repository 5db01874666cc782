/*
 * A material category tab in the build material picker. SetInfo stores the category index, icon
 * and background; SetHighlight swaps just the background so the selection can change without
 * touching the rest. Hovering an idle tab opens the materials tooltip filled for that category,
 * plays a sound and raises the canvas to 2105; leaving closes the tooltip and restores 2100 minus
 * initialSortZ. Pressing tells BuildsMaterialManager to switch to this category.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using UnityEngine.Events;
using DesignerTools;
using RenderHeads.Media.AVProVideo.Demos;

public class UI_BuildsMaterialCategory : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public int materialCatIndex;

    [Space]
    public Image iconMaterialImage;

    public Sprite bg_selected;
    public Sprite bg_deselected;

    public Image bgImage;

    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    public Vector3 offset = new Vector3(0 ,0.005f , 0);

    public enum State { Normal, Preview}
    public float animationSpeed = 15f;

    private HorizontalLayoutGroup horizontalLayoutGroup;

    public Canvas canvas;

    [HideInInspector]
    public int initialSortZ;

    public State slotState;

    private void Awake()
    {
        horizontalLayoutGroup = transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    /// <summary>
    /// Eases toward per-state targets with unscaled time: Normal to local origin, -10 degree tilt
    /// and scale 1; Preview toward the item tooltip's finalPos plus offset at rate 12, no tilt and
    /// scale 1.2.
    /// </summary>
    private void Update() 
    {
        switch (slotState)
        {
            case State.Normal:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * animationSpeed);
                break;

            case State.Preview:
                cardMoveTrans.position = Vector3.Lerp(iconMaterialImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    public void SetInfo(int _index, Sprite _icon, bool _selected)
    {
        // Unlike the colour swatch, the index is stored as given, with no offset.
        materialCatIndex = _index;
        iconMaterialImage.sprite = _icon;

        canvas.sortingOrder = 2100 - initialSortZ;

        bgImage.sprite = _selected? bg_selected : bg_deselected;

    }

    /// <summary>
    /// Leaves index, icon, sorting order and slotState untouched.
    /// </summary>
    public void SetHighlight(bool _selected)
    {
        bgImage.sprite = _selected ? bg_selected : bg_deselected;

    }




    /// <summary>
    /// The Normal check keeps repeated enter events from reopening the tooltip and replaying the
    /// sound.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if(slotState == State.Normal)
        {
            slotState = State.Preview;

            UI_Tooltip_BuildsMaterials.instance.ToggleState(true);
            UI_Tooltip_BuildsMaterials.instance.SetInfo_MaterialCategory(materialCatIndex);

            AudioManager2.instance.PlaySound("Inv_PreviewItem");
            canvas.sortingOrder = 2105;
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(slotState == State.Preview)
        {
            slotState = State.Normal;

            UI_Tooltip_BuildsMaterials.instance.ToggleState(false);
            
            canvas.sortingOrder = 2100 - initialSortZ;
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Runs on press whether or not the tab is in Preview.
        BuildsMaterialManager.instance.SetCategory(materialCatIndex);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            // Only slotState changes here; the card then eases back to its rest pose.
            slotState = State.Normal;
        }
    }
}
