/*
 * Displays one mine floor as a card and sends the player to that floor when it is pressed. Update
 * reads slotState every frame and eases the card toward a resting pose or a raised preview pose.
 * The pointer handlers only switch the state and the canvas sorting order. SetInfo should run
 * before any press, since it stores the floor number that OnPointerDown passes on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UI_MineFloor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public int floorNum;
    public TextMeshProUGUI floorText;
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    /// <summary>
    /// Filled in Awake from the parent transform, so this object needs a parent.
    /// </summary>
    HorizontalLayoutGroup horizontalLayoutGroup;
    public float animationSpeed = 15;
    public Vector3 offset = new Vector3(0, 0.005f, 0);

    public Canvas canvas;
    [HideInInspector]
    public int initialSortZ;

    public State slotState;
    public enum State
    {
        Normal,
        Preview
    }

    void Awake()
    {
        horizontalLayoutGroup = transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                // Frame-rate-based easing: at 60 fps with speed 15, t is about 0.25, so each frame
                // covers a quarter of the remaining gap. Unscaled time keeps the card moving while
                // Time.timeScale is 0.
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * animationSpeed);
                break;

            case State.Preview:
                // The start point is taken from the floor label each frame, so the card is placed
                // a fixed fraction of the way toward the tooltip point plus offset rather than
                // building up motion.
                cardMoveTrans.position = Vector3.Lerp(floorText.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    public void SetInfo(int _floorNum)
    {
        floorNum = _floorNum;

        // The resting order drops with initialSortZ, so 3 gives 2097, and 2105 on hover lifts the
        // card above its resting neighbours.
        canvas.sortingOrder = 2100 - initialSortZ;
        floorText.text = _floorNum.ToString();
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
        // Fires in any state, on every press, with the floor number stored by SetInfo.
        MineManager.instance.TravelToMine(floorNum);
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            slotState = State.Normal;
        }
    }
}
