/*
 * Hover sets slotState to Preview, and Update eases the card's scale toward 1.2 in that state and
 * back to 1 in Normal. Releasing in Preview calls UI_TradePostManager.ResetTrades, which charges
 * the reset price only when the player has enough credits.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TelviVel.FirstPersonController;
using static UnityEngine.EventSystems.EventTrigger;
using static UnityEngine.UI.GridLayoutGroup;

/// <summary>
/// Reset card: it scales on hover and asks UI_TradePostManager to reset trades on release.
/// </summary>
public class UI_TradePostReset : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public ItemInfo itemInfo1;

    public Transform cardMoveTrans;
    public RectTransform cardRectTrans;

    public RectTransform cardRectTransform;
    public Vector2 tooltipSize;
    private int listIndex;

    public float animationSpeed = 30.0f;

    public enum State
    {
        Normal, Preview
    }

    public State slotState;

    void Start()
    {
    }

    public void SetupInfo()
    {

    }

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                // Unscaled time keeps the card animating while the time scale is zero; at 60 fps
                // with animationSpeed 30, half of the remaining gap closes each frame.
                cardRectTransform.localScale = Vector3.Lerp(cardRectTransform.localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * animationSpeed);

                // Turning the parent HorizontalLayoutGroup off and on forces that layout to be
                // recalculated every frame, in both states.
                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;

            case State.Preview:
                cardRectTransform.localScale = Vector3.Lerp(cardRectTransform.localScale, new Vector3(1.2f, 1.2f, 1f), Time.unscaledDeltaTime * animationSpeed);

                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                break;
        }
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        // The reset runs only if the pointer was still on the card at release, because exiting
        // first sets the state back to Normal.
        if (slotState == State.Preview)
        {
            UI_TradePostManager.instance.ResetTrades();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        slotState = State.Preview;
        AudioManager2.instance.PlaySound("Inv_PreviewItem");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            slotState = State.Normal;
        }
    }
}
