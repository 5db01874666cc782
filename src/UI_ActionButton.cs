/*
 * Animated action button. Its card scale eases toward a target size set by pointer events, and
 * onClickEvent fires on release only while the pointer is over it. When specificImages has
 * entries, hover and click are limited to those objects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UI_ActionButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public UnityEvent onClickEvent;

    public Transform cardMoveTrans;
    public float animationSpeed = 30;
    public Vector3 tooltipSize;
    public Vector3 tooltipSizeHover = new Vector3(1.15f, 1.15f, 1f);

    public RectTransform cardRectTransform;

    public enum State { Normal, Preview };
    public State slotState = State.Normal;
    public GameObject[] specificImages;

    void Awake()
    {
    }

    void Update()
    {
        // Unscaled time keeps the easing running when Time.timeScale is zero; at speed 30 with
        // 0.016 s frames, each frame closes about 48% of the remaining gap.
        cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, tooltipSize, Time.unscaledDeltaTime * animationSpeed);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        tooltipSize = new Vector3(0.9f, 0.9f, 1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        tooltipSize = new Vector3(1.02f, 1.02f, 1f);

        // An empty specificImages accepts any object; otherwise the pressed object must be one of
        // them.
        GameObject objectClicked = eventData.pointerPress;

        // For specific images button
        bool canClick = (specificImages.Length == 0) ? true : false;
        if (!canClick)
        {
            for (int i = 0; i < specificImages.Length; i++)
            {
                if (specificImages[i] == objectClicked)
                {
                    canClick = true;
                    break;
                }
            }
        }

        if (canClick)
        {
            // run event
            if (slotState == State.Preview)
            {
                // Preview is set only by an accepted enter and cleared on exit, so a release
                // outside the button does not fire.
                onClickEvent.Invoke();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GameObject objectOver = eventData.pointerEnter;

        // For specific images button
        bool canClick = (specificImages.Length == 0) ? true : false;
        if (!canClick)
        {

            for (int i = 0; i < specificImages.Length; i++)
            {
                print(specificImages[i]);
                if (specificImages[i] == objectOver)
                {
                    canClick = true;
                    break;
                }
            }
        }

        if (canClick)
        {
            // Slot State
            slotState = State.Preview;

            // Hover enlarges the card and plays the preview sound only when the entered object
            // passes the same filter.
            tooltipSize = tooltipSizeHover;

            // play sound
            AudioManager2.instance.PlaySound("Inv_PreviewItem");
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Slot State
        slotState = State.Normal;

        // Exit resets both the state and the scale, even while a press is still held.
        tooltipSize = new Vector3(1f, 1f, 1f);
    }
}
