/*
 * Animates one inventory category tab and tells the inventory to sort by this tab's index when it
 * is clicked. Pointer enter and exit switch slotState between Normal and Preview. Every frame,
 * Update eases the tab's offset, size and icon tint toward the look of the current state,
 * including Selected, which no handler here sets. A release picks the category through
 * InventoryManager, and ToggleNewItemAlert shows or hides a separate alert object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_InvCategoryChange : MonoBehaviour, IPointerUpHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public enum State
    {
        Normal,
        Preview,
        Selected
    }

    public int catIndex;
    public Image iconImage;
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;
    public Color normalColor;
    /// <summary>
    /// Multiplies unscaled frame time for the position ease; at 60 fps, 1/60 × 15 = 0.25, so each
    /// frame covers a quarter of the remaining distance.
    /// </summary>
    public float animationSpeed = 15;

    public UI_InvCategoryChange.State slotState;

    private void Start()
    {
    }

    private void Update()
    {
        // Unscaled time keeps the tabs animating while Time.timeScale is zero, and Lerp clamps its
        // factor at 1, so a very long frame snaps straight to the target.
        switch (slotState)
        {
            case UI_InvCategoryChange.State.Normal:
                this.cardMoveTrans.localPosition = Vector3.Lerp(this.cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * this.animationSpeed);
                this.cardRectTransform.sizeDelta = Vector2.Lerp(this.cardRectTransform.sizeDelta, new Vector3(55f, 55f), Time.unscaledDeltaTime * 5f);
                this.iconImage.color = Color.Lerp(this.iconImage.color, this.normalColor, Time.unscaledDeltaTime * 5f);
                // Turning the parent's layout group off and on every frame makes it lay out again,
                // so neighbouring tabs shift as this tab's size changes.
                this.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                this.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;
            case UI_InvCategoryChange.State.Preview:
                this.cardMoveTrans.localPosition = Vector3.Lerp(this.cardMoveTrans.localPosition, new Vector3(0, 10, 0), Time.unscaledDeltaTime * this.animationSpeed);
                this.cardRectTransform.sizeDelta = Vector2.Lerp(this.cardRectTransform.sizeDelta, new Vector3(60f, 60f), Time.unscaledDeltaTime * 5f);
                this.iconImage.color = Color.Lerp(this.iconImage.color, Color.white, Time.unscaledDeltaTime * 15f);
                this.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                this.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;
            case UI_InvCategoryChange.State.Selected:
                this.cardMoveTrans.localPosition = Vector3.Lerp(this.cardMoveTrans.localPosition, new Vector3(0, 0, 0), Time.unscaledDeltaTime * this.animationSpeed);
                this.cardRectTransform.sizeDelta = Vector2.Lerp(this.cardRectTransform.sizeDelta, new Vector3(66f, 66f), Time.unscaledDeltaTime * 5f);
                this.iconImage.color = Color.Lerp(this.iconImage.color, Color.white, Time.unscaledDeltaTime * 15f);
                this.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                this.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slotState == UI_InvCategoryChange.State.Normal)
        {
            // Only a Normal tab becomes Preview, so hovering a Selected tab leaves it unchanged
            // and plays no sound.
            slotState = (UI_InvCategoryChange.State.Preview);
            AudioManager2.instance.PlaySound("Inv_PreviewItem");
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == UI_InvCategoryChange.State.Preview)
        {
            slotState = UI_InvCategoryChange.State.Normal;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Unity sends pointer-up to the object that received the press, so this runs even when the
        // release happens away from the tab.
        InventoryManager.instance.SetSortIndex(catIndex);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public GameObject newItemAlertGO;

    public void ToggleNewItemAlert(bool _state)
    {
        this.newItemAlertGO.SetActive(_state);
    }
}
