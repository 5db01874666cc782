/*
 * A category tab in the credit shop. Update animates it according to its state, hover switches
 * between Normal and Preview, and releasing the pointer hands catIndex to
 * UI_CreditShopManager.SetSortIndex. The Selected state is assigned outside this class.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class UI_SkillChangeCat : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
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
        // Unscaled time keeps the easing running while the game is paused. The targets are: at
        // rest at 55 px with normalColor, raised 10 units at 60 px, or at rest at 66 px when
        // Selected. At animationSpeed 15 and 60 fps, the offset closes about 25% per frame.
        switch (slotState)
        {
            case State.Normal:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 0f, 0), Time.unscaledDeltaTime * animationSpeed * 1f);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(55f, 55f), Time.unscaledDeltaTime * 5f);
                iconImage.color = Color.Lerp(iconImage.color, normalColor, Time.unscaledDeltaTime * 5f);

                // Switching the parent HorizontalLayoutGroup off and on each frame makes it lay
                // out again as this tab changes size. A parent without that component causes a
                // null reference.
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
        // Hover is ignored unless the tab is Normal, so hovering cannot replace Selected with
        // Preview.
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
        UI_CreditShopManager.instance.SetSortIndex(catIndex);
    }

    /// <summary>
    /// Must exist so the event system sends OnPointerUp here, even though it does nothing.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
