/*
 * A category tab in the build menu. Hovering an idle tab moves it to Preview, plays a sound and
 * asks InventoryManager to preview that category; releasing the pointer while still in Preview
 * selects the category and hides the tab's alert badge. Update eases the tab's lift and size
 * toward the state's targets and restarts the parent layout group each frame so neighbouring tabs
 * reflow as its size changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using UnityEngine.Events;
using DesignerTools;
using RenderHeads.Media.AVProVideo.Demos;

public class UI_BuildsCategoryChange : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public int catIndex;

    public Image iconImage;

    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    public enum State { Normal, Preview, Selected }
    public float animationSpeed = 15f;

    public State slotState;

    public Color normalColor;

    public GameObject alertGO;

    private HorizontalLayoutGroup verticalLayoutGroup;


    private void Awake()
    {
        // The parent must carry a HorizontalLayoutGroup, or Update throws on its first frame.
        verticalLayoutGroup = transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    public void SetupBuildGroup(int _catIndex, Sprite _icon)
    {
        catIndex = _catIndex;
        iconImage.sprite = _icon;
    }

    private void Update()
    {

        switch(slotState)
        {
            case State.Normal:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                // Tab sizes are 85 at rest, 95 on hover and 100 when Selected; shrinking back uses
                // rate 5, so it settles more slowly than it grows at 15.
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(85, 85), Time.unscaledDeltaTime * 5f);

                // Toggling the group off and on makes it lay out its children again with the new
                // size.
                verticalLayoutGroup.enabled = false;
                verticalLayoutGroup.enabled = true;
                break;

            case State.Preview:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 12, 0), Time.unscaledDeltaTime * animationSpeed);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(95, 95), Time.unscaledDeltaTime * 15f);

                verticalLayoutGroup.enabled = false;
                verticalLayoutGroup.enabled = true;
                break;

            case State.Selected:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(100, 100), Time.unscaledDeltaTime * 15f);

                verticalLayoutGroup.enabled = false;
                verticalLayoutGroup.enabled = true;
                break;
        }


    }

    
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slotState == State.Normal)
        {
            slotState = State.Preview;

            AudioManager2.instance.PlaySound("Inv_PreviewItem");

            InventoryManager.instance.PreviewBuildCategory(catIndex);

        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            slotState = State.Normal;

        }
    }

    /// <summary>
    /// A tab in Selected is not in Preview, so releasing on it does nothing.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            InventoryManager.instance.SelectBuildCategory(catIndex);

            ToggleAlert(false);
        }

    }

    /// <summary>
    /// Left empty because Unity only sends OnPointerUp to an object that also handles pointer down.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void ToggleAlert(bool _state)
    {
        alertGO.SetActive(_state);
    }


}
