/*
 * Drives one hotbar card: its look per state, item use while selected, and the mouse drag and
 * unequip handling. Update eases the card toward the shape and pose of slotState using unscaled
 * time. In Preview, while no menu is open (inMenu is -1), a click uses the item after checking
 * credits, ammo and stamina and then starts a cooldown. Holding the right button fills a charge
 * that fires the right-click event. Pointer events switch states and pass the held slot, swaps and
 * unequips to InventoryManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using Shapes2D;
using UnityEngine.EventSystems;
using QuataVo;
using FishNet.Managing;

public class UI_HotbarSlot : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public string slotName;
    public Sprite slotIcon;
    /// <summary>
    /// Moved, rotated and scaled per state; the card's size is eased through cardRectTransform.
    /// </summary>
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;
    public Transform iconMoveTrans;
    public Vector2 tooltipSize;

    public ItemInfo itemInfo;
    public Image leftClickBar;
    public Image rightClickBar;
    public HorizontalLayoutGroup horizontalLayoutGroup;
    public float animationSpeed = 15;

    public UI_Tool UITool;
    /// <summary>
    /// Remaining left-click cooldown in seconds; use is allowed only at zero or below.
    /// </summary>
    private float timeLeftClick;
    private float timeRightClick;
    /// <summary>
    /// Both the left-click cooldown and the right-click charge time; the bars show progress as a
    /// fraction of it.
    /// </summary>
    [HideInInspector]
    public float timeToAction;

    public bool holding;
    Canvas canvas;
    /// <summary>
    /// Chooses the pose Update eases toward, and whether clicks are read; only Preview reads them.
    /// </summary>
    public State slotState;

    public enum State
    {
        Normal,
        Preview,
        Hover,
        Holding
    }

    void Start()
    {
        canvas = GetComponent<Canvas>();
        horizontalLayoutGroup = transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                // Normal eases back to the origin, tilted -10 degrees at full scale, and stops
                // once the card is at the origin.
                if (cardMoveTrans.localPosition != Vector3.zero)
                {
                    iconMoveTrans.localPosition = Vector3.Lerp(iconMoveTrans.localPosition, new Vector3(0, 0, 0), Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * animationSpeed);
                    cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(80, 80), Time.unscaledDeltaTime * 5);
                }
                break;

            case State.Preview:
                // Preview lifts, straightens and enlarges the card to tooltipSize. The easing runs
                // only until the rotation reads as identity, while input below is read every
                // frame.
                if (cardMoveTrans.localRotation != Quaternion.identity)
                {
                    iconMoveTrans.localPosition = Vector3.Lerp(iconMoveTrans.localPosition, new Vector3(0, 0, 0), Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 10, 0), Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.4f, 1.4f, 1), Time.unscaledDeltaTime * animationSpeed);
                    cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, tooltipSize, Time.unscaledDeltaTime * 5);
                }

                //If the mouse on the gameplay
                if (PlayerGarden.instance.inMenu == -1)
                {
                    // Left click needs the cooldown spent and an empty hand, and takes precedence;
                    // the right button is read only when this branch does not apply.
                    if (timeLeftClick <= 0 && CharacterInput.instance.GetKeyState_Pressed("Click"))
                    {
                        if (PlayerGardenInventory.instance.itemInHand == null)
                        {
                            // A requirement of zero, or no ammo item, counts as met; all three
                            // must hold before anything is spent.
                            bool _hasEnoughCredits = itemInfo.weaponCreditsOnUse == 0 ? true : PlayerGarden.instance.credits >= itemInfo.weaponCreditsOnUse;
                            bool _hasEnoughAmmo = itemInfo.weaponAmmoItem == null ? true : InventoryManager.instance.itemsInInv[itemInfo.weaponAmmoItem.itemID] >= itemInfo.weaponAmmoQuantity;
                            bool _hasEnoughStamina = itemInfo.weaponUseStamina == 0 ? true : PlayerGarden.instance.statCurrStamina >= itemInfo.weaponUseStamina;

                            //Do it if we have enough
                            if (_hasEnoughCredits && _hasEnoughAmmo && _hasEnoughStamina)
                            {
                                if (itemInfo.weaponCreditsOnUse != 0)
                                {
                                    PlayerGarden.instance.RemoveCredits(itemInfo.weaponCreditsOnUse);
                                }

                                // Ammo is spent with probability 1 minus the artifact efficiency:
                                // at 0.25 efficiency it is spent on about 75% of uses.
                                if (itemInfo.weaponAmmoItem != null && Random.value <= (1 - ArtifactsManager.instance.GetArtifactEfficiency(10)))
                                {
                                    InventoryManager.instance.RemoveItemFromInv(itemInfo.weaponAmmoItem, itemInfo.weaponAmmoQuantity, true);
                                }

                                if (itemInfo.weaponUseStamina != 0)
                                {
                                    PlayerGarden.instance.AddStat_Stamina(-itemInfo.weaponUseStamina);
                                }

                                //Interacts
                                itemInfo.onLeftClickEvent.Invoke();

                                //Set cd
                                timeLeftClick = timeToAction;
                            }
                        }
                    }
                    else if (Input.GetButton("Right Click"))
                    {
                        //Do our ctual task
                        if (PlayerGardenInventory.instance.itemInHand == null)
                        {
                            // Charge grows with scaled time while the button is held, and fires
                            // and resets on reaching timeToAction; releasing resets it.
                            timeRightClick += Time.deltaTime;
                            if (timeRightClick >= timeToAction)
                            {
                                timeRightClick = 0;

                                //Interacts
                                itemInfo.onRightClickEvent.Invoke();
                            }
                        }
                    }
                    else if (Input.GetButtonUp("Right Click"))
                    {
                        timeRightClick = 0;
                    }
                    // The bar shows charge as a fraction: 1 second of a 2 second timeToAction
                    // fills half.
                    rightClickBar.fillAmount = timeRightClick / timeToAction;
                }
                break;

            case State.Hover:
                if (cardMoveTrans.localRotation != Quaternion.identity)
                {
                    iconMoveTrans.localPosition = Vector3.Lerp(iconMoveTrans.localPosition, new Vector3(0, 0, 0), Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 10, 0), Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                    cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1), Time.unscaledDeltaTime * animationSpeed);
                    cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(100, 80), Time.unscaledDeltaTime * 5);
                }
                break;

            case State.Holding:
                Vector3 mousePos = Input.mousePosition;
                // Holding makes the icon follow the mouse, projected 0.1 units in front of the
                // main camera.
                Vector3 mousPosInCamera = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 0.1f));

                iconMoveTrans.position = Vector3.Lerp(iconMoveTrans.position, mousPosInCamera, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, new Vector3(0, 10, 0), Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.4f, 1.4f, 1), Time.unscaledDeltaTime * animationSpeed);
                cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, tooltipSize, Time.unscaledDeltaTime * 5);
                break;
        }

        //Update timer
        if (timeLeftClick >= 0)
        {
            // The bar drains as the cooldown runs: with timeToAction 2, after 0.5 seconds it is
            // 0.75 full. The timer stops once it drops below zero.
            timeLeftClick -= Time.deltaTime;
            leftClickBar.fillAmount = timeLeftClick / timeToAction;
        }
    }

    /// <summary>
    /// Skipped entirely when leftClickBar is unset. The left bar stays visible while a cooldown is
    /// still running.
    /// </summary>
    public void ChangeState_Normal()
    {
        if (leftClickBar != null)
        {
            slotState = State.Normal;

            // Keeps a running cooldown visible after the slot is deselected.
            if (timeLeftClick <= 0)
            {
                leftClickBar.gameObject.SetActive(false);
            }
            rightClickBar.gameObject.SetActive(false);

            //Interact
            itemInfo.onHotbarDeselectEvent.Invoke();
        }
    }

    /// <summary>
    /// Selecting the slot arms any initial weapon cooldown, shows the bars the item uses, and sets
    /// or clears the secondary action label.
    /// </summary>
    public void ChangeState_Preview()
    {
        slotState = State.Preview;

        //Weapon LeftClick Actions
        if (itemInfo.canLeftClick && itemInfo.weaponInitialCD != 0)
        {
            // Raises the cooldown to at least weaponInitialCD: with weaponInitialCD 1.5, a
            // remaining 0.4 becomes 1.5, while 2.0 is kept.
            if (timeLeftClick < itemInfo.weaponInitialCD)
            {
                timeLeftClick = itemInfo.weaponInitialCD;
            }
            leftClickBar.gameObject.SetActive(true);
        }

        //Weapon Rightclick Actions
        if (itemInfo.canRightClick)
        {
            rightClickBar.gameObject.SetActive(true);
            InventoryManager.instance.UpdateHotbarSecondaryAction(itemInfo.rightClickActionName);
        }
        else
        {
            InventoryManager.instance.ResetHotbarSecondaryAction();
        }

        //Hotbar select interact
        itemInfo.onHotbarSelectEvent.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        AudioManager2.instance.PlaySound("Inv_PreviewItem");
        // The slot being dragged keeps its Holding state while the pointer passes over it.
        if (InventoryManager.instance.hotbarSlotHeld != this)
        {
            slotState = State.Hover;
        }
        InventoryManager.instance.ChangeMouseInHotbarSlot(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (InventoryManager.instance.hotbarSlotHeld != this)
        {
            slotState = State.Normal;
        }
        InventoryManager.instance.HideMouseInHotbarSlot();
    }

    /// <summary>
    /// Releasing ends the drag, lets InventoryManager swap slots, and puts the card back at sorting
    /// order 2001.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        holding = false;
        slotState = State.Normal;
        InventoryManager.instance.SwapHotbarItems();
        canvas.sortingOrder = 2001;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            holding = true;
            slotState = State.Holding;
            InventoryManager.instance.hotbarSlotHeld = this;
            // Sorting order 3000 draws the dragged card above the others at 2001.
            canvas.sortingOrder = 3000;

            AudioManager2.instance.PlaySound("Inv_EquipItem");
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            // Right-press unequips the item at once, without starting a drag.
            InventoryManager.instance.UnequipItem(itemInfo);
        }
    }
}
