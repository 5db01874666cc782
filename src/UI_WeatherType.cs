/*
 * One weather choice card in a row. SetInfo shows the weather icon, sets the canvas sort order and
 * picks the selected or deselected background, while SetHighlight swaps only the background. Hover
 * moves the card to Preview, where Update pulls it toward the item tooltip position; clicking
 * tells DayNightCycle to switch to weatherIndex.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_WeatherType : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    #region Overrides
    public int weatherIndex;

    [Space]
    public Image iconMaterialImage;

    public Sprite bg_selected;
    public Sprite bg_deselected;
    public Image bgImage;
    #endregion

    #region Visuals
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;
    /// <summary>
    /// Added to the tooltip's finalPos, so the previewed card sits slightly above that position.
    /// </summary>
    public Vector3 offset = new Vector3(0, 0.005f, 0);
    public float animationSpeed = 15.0f;
    #endregion

    #region States
    public enum State
    {
        Normal, Preview
    }

    public State slotState;
    #endregion

    #region Other Variables
    HorizontalLayoutGroup horizontalLayoutGroup;
    public Canvas canvas;
    [HideInInspector]
    public int initialSortZ;
    #endregion

    private void Awake()
    {
        horizontalLayoutGroup = transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                // In Normal, the card eases back to its resting spot with a tilt of -10 degrees
                // around Z.
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * animationSpeed);
                break;

            case State.Preview:
                // The lerp starts from the icon's position, not from the card's own position, so
                // each frame puts the card 12 * dt of the way from the icon to the target; at 60
                // fps that is 20%.
                cardMoveTrans.position = Vector3.Lerp(iconMaterialImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12f);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1f), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    #region Public Functions
    public void SetInfo(int _index, WeatherInfo _weatherInfo, bool _selected)
    {
        weatherIndex = _index;

        iconMaterialImage.sprite = _weatherInfo.weatherIcon;

        // A larger initialSortZ draws the card lower; for example, 3 gives order 2097.
        canvas.sortingOrder = 2100 - initialSortZ;

        bgImage.sprite = _selected ? bg_selected : bg_deselected;
    }

    public void SetHighlight(bool _selected)
    {
        bgImage.sprite = _selected ? bg_selected : bg_deselected;
    }
    #endregion

    #region Interfaces
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slotState == State.Normal)
        {
            slotState = State.Preview;
            AudioManager2.instance.PlaySound("Inv_PreviewItem");
            // 2105 is above 2100 - initialSortZ for any non-negative initialSortZ, so the
            // previewed card draws on top of the others.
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
        DayNightCycle.instance.SetWeather(weatherIndex);
    }

    void OnApplicationFocus(bool focus)
    {
        // Without focus, the card returns to the Normal animation.
        if (!focus)
        {
            slotState = State.Normal;
        }
    }
    #endregion
}
