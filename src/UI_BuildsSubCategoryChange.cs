/*
 * Drives one card in a horizontal row of build sub-category buttons, animating it by its State and
 * reporting hover and release to InventoryManager. Hovering a Normal card switches it to Preview,
 * plays a sound and asks InventoryManager to preview that sub-category. Releasing the pointer
 * while in Preview selects the sub-category and hides the card's alert. Update eases the card's
 * offset and size toward the target for its state each frame, then re-toggles the parent's layout
 * group so neighbouring cards reflow around the changing size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using I2.Loc;

public class UI_BuildsSubCategoryChange : MonoBehaviour,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler,IPointerDownHandler {



    /// <summary>
    /// Sub-category index passed to InventoryManager; subCatIndexInHolder is passed with it as this
    /// card's position among its siblings.
    /// </summary>
    public int subCatIndex;
    public int subCatIndexInHolder;
    public Image iconImage;
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;
    public Color normalColor;
    public  GameObject alertGO;
    /// <summary>
    /// Holds the parent's HorizontalLayoutGroup, fetched in Awake, so the card must sit directly
    /// under an object carrying that component.
    /// </summary>
    private HorizontalLayoutGroup verticalLayoutGroup;
    /// <summary>
    /// This class never assigns Selected itself; from that state neither hover nor release changes
    /// anything here.
    /// </summary>
    public State slotState;
    public float animationSpeed = 15;

    public enum State {
        Normal,
        Preview,
        Selected
    }

    private void Awake() {
        verticalLayoutGroup = transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    public void SetupBuildSubGroup(int _catIndex, Sprite _icon,int _subCatIndexInHolder) {
        subCatIndex = _catIndex;
        subCatIndexInHolder = _subCatIndexInHolder;
        iconImage.sprite = _icon;
    }

    private void Update() {
        switch (slotState) {
            case State.Normal:
                // Unscaled time keeps the animation running while timeScale is zero. At 60 fps,
                // 1/60 × 15 = 0.25, so each frame covers a quarter of the remaining distance.
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                // Shrinks back to 85 at rate 5, slower than the rate of 15 used to grow in Preview
                // and Selected.
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(85, 85), Time.unscaledDeltaTime * 5);
                // Disabling and re-enabling the layout group forces it to recompute child
                // positions, since the card's size changes every frame.
                verticalLayoutGroup.enabled = false;
                verticalLayoutGroup.enabled = true;
            break;
            case State.Preview:
                // Preview lifts the card 12 units and grows it to 95; Selected keeps it in place
                // and grows it to 100.
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 12, 0), Time.unscaledDeltaTime * animationSpeed);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(95, 95), Time.unscaledDeltaTime * 15);
                verticalLayoutGroup.enabled = false;
                verticalLayoutGroup.enabled = true;
            break;
            case State.Selected:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(100, 100), Time.unscaledDeltaTime * 15);
                verticalLayoutGroup.enabled = false;
                verticalLayoutGroup.enabled = true;
            break;
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (slotState==State.Normal) {
            // Utilizar estado de Preview
            slotState = State.Preview;

            AudioManager2.instance.PlaySound("Inv_PreviewItem");
            
            InventoryManager.instance.PreviewBuildSubCategory(subCatIndex,subCatIndexInHolder);
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (slotState == State.Preview) {
            slotState = State.Normal;
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        // Only a card that is currently previewed reacts, so a release that started elsewhere and
        // ends on a Normal card does nothing.
        if (slotState == State.Preview) {
            // Seleccionar la subcategoría de builds
            InventoryManager.instance.SelectBuildSubCategory(subCatIndex,subCatIndexInHolder);
            
            ToggleAlert(false);
        }
    }

    /// <summary>
    /// Left empty, but handling pointer down is what makes Unity's EventSystem send OnPointerUp to
    /// this object.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
    }

    public void ToggleAlert(bool _state) {
        alertGO.SetActive(_state);
    }

}
