/*
 * Shows one trade offer, a quantity of one item given for a quantity of another, as a card that
 * grows while hovered. Pointer enter sets slotState to Preview and exit sets it back to Normal,
 * and Update eases the card's scale and sizes toward that state's targets every frame. Releasing
 * the pointer in Preview asks UI_TradePostManager to run the trade, passing listIndex so the
 * manager removes the matching entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_TradeButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public ItemInfo itemInfo1;
    /// <summary>
    /// Private quantities are set only by SetupInfo and forwarded by OnPointerUp.
    /// </summary>
    int itemQuantity1;
    public TextMeshProUGUI itemQuantityText1;
    public Image itemImage1;

    public ItemInfo itemInfo2;
    int itemQuantity2;
    public TextMeshProUGUI itemQuantityText2;
    public Image itemImage2;

    public Transform cardMoveTrans;
    public RectTransform cardRectTrans;

    public RectTransform cardRectTransform;
    public Vector2 tooltipSize;

    /// <summary>
    /// Position of this offer in the post's current trade list; the manager rewrites it after a
    /// trade removes another card.
    /// </summary>
    [HideInInspector]
    public int listIndex;
    public float animationSpeed = 30.0f;

    public enum State
    {
        Normal, Preview
    }

    public State slotState;

    void Start()
    {

    }

    public void SetupInfo(int _listIndex, ItemInfo _itemInfo1, int _quantity1, ItemInfo _itemInfo2, int _quantity2)
    {
        listIndex = _listIndex;
        itemInfo1 = _itemInfo1;
        itemInfo2 = _itemInfo2;
        itemQuantity1 = _quantity1;
        itemQuantity2 = _quantity2;

        itemImage1.sprite = itemInfo1.itemIcon;
        itemQuantityText1.text = _quantity1.ToString();

        itemImage2.sprite = itemInfo2.itemIcon;
        itemQuantityText2.text = _quantity2.ToString();
    }

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                // Unscaled time keeps the easing running when the time scale is zero; with
                // animationSpeed 30 at 60 fps, half of the remaining gap closes each frame.
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * animationSpeed);

                cardRectTrans.sizeDelta = Vector2.Lerp(cardRectTrans.sizeDelta, new Vector2(cardRectTrans.sizeDelta.x, 54), Time.unscaledDeltaTime * 5f);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(80, 50), Time.unscaledDeltaTime * 5f);
                // Turning the parent's VerticalLayoutGroup off and on every frame forces a
                // relayout, so the other cards follow this card's changing height.
                transform.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
                transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
                break;

            case State.Preview:
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1f), Time.unscaledDeltaTime * animationSpeed);

                cardRectTrans.sizeDelta = Vector2.Lerp(cardRectTrans.sizeDelta, new Vector2(cardRectTrans.sizeDelta.x, 75), Time.unscaledDeltaTime * 5f);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, tooltipSize, Time.unscaledDeltaTime * 5f);
                transform.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
                transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
                break;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A trade happens only if the pointer is still on the card at release, because leaving the
        // card first resets the state to Normal.
        if (slotState == State.Preview)
        {
            UI_TradePostManager.instance.TryDoTrade(this.gameObject, listIndex, itemInfo1, itemQuantity1, itemInfo2, itemQuantity2);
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
