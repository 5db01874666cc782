/*
 * A category tab in the settings menu. Each frame it animates toward the look of its current state
 * (Normal, Preview or Selected), and on release it passes catIndex to PauseUI.SetSortIndex. Hover
 * moves it between Normal and Preview. Selected is set from outside this class.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class UI_SettingChangeCat : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public int catIndex;
    public Image iconImage;
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;
    public Color normalColor;

    public float animationSpeed = 15f;

    public enum State
    {
        Normal,
        Preview,
        Selected
    }
    public State slotState;

    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each state eases position, size and tint using unscaled time, so the tab still animates
        // while timeScale is 0. With animationSpeed 15 at 60 fps, each frame covers about a
        // quarter of the remaining offset. Target sizes are 55 for Normal, 60 for Preview and 66
        // for Selected.
        switch (slotState)
        {
            case State.Normal:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 0f, 0), Time.unscaledDeltaTime * animationSpeed * 1f);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(55f, 55f), Time.unscaledDeltaTime * 5f);
                iconImage.color = Color.Lerp(iconImage.color, normalColor, Time.unscaledDeltaTime * 5f);

                // Disabling and re-enabling the parent HorizontalLayoutGroup forces it to
                // recompute, so siblings reflow as this tab resizes. The parent must have this
                // component, or this line throws.
                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;

            case State.Preview:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 10f, 0), Time.unscaledDeltaTime * animationSpeed * 1f);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(60f, 60f), Time.unscaledDeltaTime * 5f);
                iconImage.color = Color.Lerp(iconImage.color, Color.white, Time.unscaledDeltaTime * 15f);

                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;
            case State.Selected:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 0, 0), Time.unscaledDeltaTime * animationSpeed * 1f);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(66f, 66f), Time.unscaledDeltaTime * 5f);
                iconImage.color = Color.Lerp(iconImage.color, Color.white, Time.unscaledDeltaTime * 15f);

                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;
            default:
                break;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Only a Normal tab reacts to hover, so a Selected tab keeps its look.
        if (slotState == State.Normal)
        {
            slotState = State.Preview;
            AudioManager2.instance.PlaySound("Inv_PreviewItem");
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            slotState = State.Normal;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PauseUI.instance.SetSortIndex(catIndex);
    }

    /// <summary>
    /// Left empty on purpose: implementing IPointerDownHandler is what lets Unity deliver
    /// OnPointerUp to this object.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {

    }
}
