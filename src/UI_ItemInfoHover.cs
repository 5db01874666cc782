/*
 * Gives a small icon a hover effect with no click behaviour. Entering switches slotState to
 * Preview and plays a sound, and leaving switches it back. Every frame, Update eases the card's
 * lift, size and icon tint toward the current state using unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_ItemInfoHover : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
    public enum State
    {
        Normal,
        Preview
    }

    public Image iconImage;
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;
    /// <summary>
    /// The tint the icon eases toward while hovered; at rest it eases back to white.
    /// </summary>
    public Color highlightColor;
    public float animationSpeed = 15;

    public UI_ItemInfoHover.State slotState;

    private void Awake()
    {
    }

    private void Update()
    {
        switch (slotState)
        {
            // Normal settles at zero offset and a 45 by 45 size, while Preview lifts 5 units and
            // grows to 50. Size and the resting colour ease at a factor of 5, the preview tint at
            // a faster 15.
            case UI_ItemInfoHover.State.Normal:
                this.cardMoveTrans.localPosition = Vector3.Lerp(this.cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * this.animationSpeed);
                this.cardRectTransform.sizeDelta = Vector2.Lerp(this.cardRectTransform.sizeDelta, new Vector3(45f, 45f), Time.unscaledDeltaTime * 5f);
                this.iconImage.color = Color.Lerp(this.iconImage.color, Color.white, Time.unscaledDeltaTime * 5f);
                break;
            case UI_ItemInfoHover.State.Preview:
                this.cardMoveTrans.localPosition = Vector3.Lerp(this.cardMoveTrans.localPosition, new Vector3(0, 5, 0), Time.unscaledDeltaTime * this.animationSpeed);
                this.cardRectTransform.sizeDelta = Vector2.Lerp(this.cardRectTransform.sizeDelta, new Vector3(50f, 50f), Time.unscaledDeltaTime * 5f);
                this.iconImage.color = Color.Lerp(this.iconImage.color, this.highlightColor, Time.unscaledDeltaTime * 15f);
                break;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering again while already in Preview does nothing, so the sound plays once per hover.
        if (slotState == UI_ItemInfoHover.State.Normal)
        {
            slotState = (UI_ItemInfoHover.State.Preview);
            AudioManager2.instance.PlaySound("Inv_PreviewItem");
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == UI_ItemInfoHover.State.Preview)
        {
            slotState = UI_ItemInfoHover.State.Normal;
        }
    }
}
