/*
 * Drives one small save-slot card in the main menu. It shows whether the slot holds a game, the
 * slot's one-based number and its icon, and animates through resting, hovered and selected poses.
 * Update eases size, pose, colours and a ball marker toward targets chosen by slotState. Hovering
 * moves the card from Normal to Preview, and a press while previewing selects it and hands it to
 * MainMenuManager. Selected is left only through DeselectFromMainSaveSlot or DeleteMiniSaveFile,
 * since losing focus reverts Preview alone.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UI_MiniSaveSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public int slotIndex;
    public GameObject gameOn;
    public Image slotIconImage;
    public TextMeshProUGUI numberSlotText;
    public RectTransform cardMoveRectTrans;
    public Transform cardMoveTrans;
    public Image borderImage;
    public Transform ballTrans;

    public GameObject selectedGO;
    public Transform selectedTargetTrans;
    public float animationSpeed = 15;

    public Vector3 offset = new Vector3(0, 0.005f, 0);
    public float Xdegrees = 40;
    public float Ydegrees = -45;

    /// <summary>
    /// A tilt is picked on each hover entry. Random.Range with int arguments excludes the maximum,
    /// so it is a whole number from -10 to 9 degrees.
    /// </summary>
    private float randomZRot;

    /// <summary>
    /// Chooses the one-off rotation that SelectSaveSlot applies; the Selected case then eases it
    /// back to identity.
    /// </summary>
    public SelectAnim selectAnim;
    public enum SelectAnim
    {
        TopLeft,
        BottomLeft,
        TopRight,
        BottomRight,
    }

    public State slotState;
    public enum State
    {
        Normal,
        Preview,
        Selected
    }


    public Canvas canvas;
    [HideInInspector]
    public int initialSortZ;

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                // Scaled deltaTime, so every easing in this method stops while Time.timeScale is
                // 0.
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.deltaTime * 30);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * animationSpeed);
                cardMoveRectTrans.sizeDelta = Vector3.Lerp(cardMoveRectTrans.sizeDelta, new Vector2(150, 150), Time.deltaTime * 30);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1, 1, 1), Time.deltaTime * 30);
                numberSlotText.color = Color.Lerp(numberSlotText.color, new Color(1,1,1,0.25f), Time.deltaTime * 30);
                // The border is shown only on slots holding a game, because the icon object is
                // active only after SetGameInfo(true).
                if(slotIconImage.gameObject.activeInHierarchy)
                    borderImage.color = Color.Lerp(borderImage.color, Color.white, Time.deltaTime * 30);
                else
                    borderImage.color = Color.Lerp(borderImage.color, Color.clear, Time.deltaTime * 30);
                // The ball shrinks to nothing here and is left alone in Preview, so it only
                // appears once the slot is selected.
                ballTrans.localScale =  Vector3.Lerp(ballTrans.localScale, Vector3.zero, Time.deltaTime * 30); 
                break;
            
            case State.Preview:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, offset, Time.deltaTime * 12);
                // Empty slots lift and grow while hovered but do not tilt.
                if(slotIconImage.gameObject.activeInHierarchy)
                    cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, randomZRot), Time.deltaTime * 30);
                else
                    cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.deltaTime * 30);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.1f, 1.1f, 1), Time.deltaTime * 30);
                numberSlotText.color = Color.Lerp(numberSlotText.color, Color.white, Time.deltaTime * 15);
                borderImage.color = Color.Lerp(borderImage.color, Color.white, Time.deltaTime * 30);
                break;

            case State.Selected:
                // The card moves in world space toward selectedTargetTrans and grows from the
                // resting 150 by 150 to 450 by 450.
                cardMoveTrans.position = Vector3.Lerp(cardMoveTrans.position, selectedTargetTrans.position, Time.deltaTime * 15);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.deltaTime * animationSpeed);
                cardMoveRectTrans.sizeDelta = Vector3.Lerp(cardMoveRectTrans.sizeDelta, new Vector2(450, 450), Time.deltaTime * 8);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1, 1, 1), Time.deltaTime * animationSpeed);
                ballTrans.localScale =  Vector3.Lerp(ballTrans.localScale, new Vector3(0.75f, 0.75f, 0.75f), Time.deltaTime * 30); 
                break;
        }
    }

    /// <summary>
    /// Passing true shows the icon, using the menu's no-icon sprite when none is given. Passing
    /// false hides both the icon and gameOn.
    /// </summary>
    public void SetGameInfo(bool _state, Sprite _slotIcon = null)
    {
        if (_state)
        {
            if (_slotIcon != null)
            {
                slotIconImage.sprite = _slotIcon;
            }
            else
            {
                slotIconImage.sprite = MainMenuManager.instance.saveSlot.noIconForSlotSprite;
            }
            slotIconImage.gameObject.SetActive(true);
        }
        else
        {
            slotIconImage.gameObject.SetActive(false);
        }

        gameOn.SetActive(_state);
    }

    public void SetBasicInfo(int _index)
    {
        slotIndex = _index;
        // Shown one-based, so index 0 displays "1".
        numberSlotText.text = (_index + 1).ToString();
    }

    public void SetHighlight(bool _selected)
    {
        // Only switches the highlight object; slotState is left unchanged.
        selectedGO.SetActive(_selected);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slotState == State.Normal)
        {
            randomZRot = Random.Range(-10, 10);

            slotState = State.Preview;

            AudioManager2.instance.PlaySound("SaveSlot_Hover");

            // Sits above resting cards at 2100 - initialSortZ and below a selected card at 2200.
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
        // A press counts only after hovering, so pressing a slot that is already Selected does
        // nothing.
        if (slotState == State.Preview)
        {
            SelectSaveSlot();
        }
    }

    public void SelectSaveSlot()
    {
        slotState = State.Selected;
        canvas.sortingOrder = 2200;

        AudioManager2.instance.PlaySound("SaveSlot_Click");

        // Registers this slot as the one to load, then hides the number label.
        MainMenuManager.instance.SetSlotToLoad(this);
        numberSlotText.gameObject.SetActive(false);

        // Each corner sets a starting rotation, and Update eases it back to identity, so the card
        // swings in from that side.
        switch(selectAnim)
        {
            case SelectAnim.TopLeft:
                cardMoveTrans.localRotation = Quaternion.Euler(-20, -30, 0);
            break;

            case SelectAnim.BottomLeft:
                cardMoveTrans.localRotation = Quaternion.Euler(20, -30, 0);
            break;

            case SelectAnim.TopRight:
                cardMoveTrans.localRotation = Quaternion.Euler(-20, 30, 0);
            break;

            case SelectAnim.BottomRight:
                cardMoveTrans.localRotation = Quaternion.Euler(20, 30, 0);
            break;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            // A Selected slot keeps its selection when the window loses focus.
            if (slotState == State.Preview)
                slotState = State.Normal;
        }
    }

    public void DeselectFromMainSaveSlot()
    {
        // Undoes SelectSaveSlot by restoring the resting sort order and the number label.
        slotState = State.Normal;
        canvas.sortingOrder = 2100 - initialSortZ;
        numberSlotText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the game display as SetGameInfo(false) does, and also drops any selection.
    /// </summary>
    public void DeleteMiniSaveFile()
    {
        //set mini save off
        slotIconImage.gameObject.SetActive(false);
        gameOn.SetActive(false);

        slotState = State.Normal;
        canvas.sortingOrder = 2100 - initialSortZ;

        numberSlotText.gameObject.SetActive(true);
    }
}
