/*
 * A colour swatch in the build colour picker. SetInfo stores a one-based colour index, sets the
 * icon and a selected or deselected background; pressing the swatch hands that index to
 * BuildsMaterialManager. Hovering moves it to Preview, plays a sound and raises its canvas sorting
 * order to 2105, and leaving restores it. Update animates position, tilt and scale toward the
 * current state's targets using unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using UnityEngine.Events;
using DesignerTools;
using RenderHeads.Media.AVProVideo.Demos;

public class UI_BuildsColor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public int buildColorIndex;

    [Space]
    public Image iconMaterialImage;

    public Sprite bg_selected;
    public Sprite bg_deselected;

    public Image bgImage;

    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    public Vector3 offset = new Vector3(0, 0f, 0);

    public enum State { Normal, Preview }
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
                // Each frame the card is placed a fraction of the way from the icon image's
                // current world position toward the item tooltip's finalPos plus offset, at a
                // fixed rate of 12.
                cardMoveTrans.position = Vector3.Lerp(iconMaterialImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    public void SetInfo(int _index, Sprite _icon, bool _selected)
    {
        // Stored one above the slot index, so slot 0 sends colour 1 to SetColorToUse.
        buildColorIndex = _index + 1;
        iconMaterialImage.sprite = _icon;

        // Example: initialSortZ 2 gives order 2098, below a hovered swatch's 2105.
        canvas.sortingOrder = 2100 - initialSortZ;

        bgImage.sprite = _selected ? bg_selected : bg_deselected;

    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slotState == State.Normal)
        {
            slotState = State.Preview;

            AudioManager2.instance.PlaySound("Inv_PreviewItem");

            canvas.sortingOrder = 2105;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            slotState = State.Normal;

            canvas.sortingOrder = 2100 - initialSortZ;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Acts on press, with no check of slotState.
        BuildsMaterialManager.instance.SetColorToUse(buildColorIndex);

    }

    private void OnApplicationFocus(bool focus)
    {
        // Falling back to Normal lets the swatch ease back to rest after the window loses focus.
        if (!focus)
        {
            slotState = State.Normal;
        }
    }
}
