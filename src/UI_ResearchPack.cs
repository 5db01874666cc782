/*
 * Shows one research sub-recipe as a card. Hovering the card selects that recipe and sub-recipe in
 * ResearchManager, so hover rather than click drives selection. Update eases the card between a
 * resting tilt and a lifted, enlarged preview pose using unscaled time. The Canvas is fetched from
 * this same GameObject in Awake, so SetupInfo must run after Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UI_ResearchPack : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int recipeIndex;
    public int subRecipeIndex;

    [Space]
    public Image itemIconImage;
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    public Vector2 tooltipSize;

    Canvas canvas;
    [HideInInspector]
    public int initialSortZ;
    /// <summary>
    /// At 60 fps the default of 30 gives t of about 0.5, which halves the gap each frame.
    /// </summary>
    public float animationSpeed = 30;

    public State slotState;
    public enum State
    {
        Normal,
        Preview
    }

    void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * animationSpeed);
                break;

            case State.Preview:
                // Lifts the card 10 local units and scales it to 1.4 while hovered.
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 10, 0), Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.4f, 1.4f, 1), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    public void SetupInfo(Sprite _itemIcon, int _recipeIndex, int _subRecipeIndex)
    {
        itemIconImage.sprite = _itemIcon;
        recipeIndex = _recipeIndex;
        subRecipeIndex = _subRecipeIndex;

        // The resting order falls with initialSortZ, so 2 gives 2098; hovering raises it to 2105.
        canvas.sortingOrder = 2100 - initialSortZ;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slotState == State.Normal)
        {
            slotState = State.Preview;

            canvas.sortingOrder = 2105;
            // Runs once per hover entry, since the Normal check blocks repeats until the pointer
            // leaves.
            ResearchManager.instance.SelectItemToResearch(recipeIndex, subRecipeIndex);

            AudioManager2.instance.PlaySound("Inv_PreviewItem");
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
}
