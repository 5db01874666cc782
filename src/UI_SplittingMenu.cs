/*
 * Provides a modal slider for choosing how many items of a stack to move between inventory and
 * chest. ToggleMenu(true) freezes time and marks the player as in menu 17. A SetupAcceptAction
 * method registers the move to run on Accept. CloseMenu restores time and the previous menu,
 * restores the player controls if requested, and clears the listener. Every quantity is maxItems
 * times the slider percentage, rounded and never below 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_SplittingMenu : MonoBehaviour
{
    public static UI_SplittingMenu instance;

    public GameObject menuGO;

    public TextMeshProUGUI quantityText;
    public Image itemIconImage;
    public Slider slider;
    
    public float percentage; // 0 to 1
    public int maxItems;

    [Space] public UnityEvent onAcceptEvent;

    ItemInfo itemToMove;
    string quantityTextToDisplay;
    /// <summary>
    /// The PlayerGarden menu id active before opening, restored on close.
    /// </summary>
    int lastMenuWeWere;

    public bool disablePlayerController;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        // Rebuilt every frame with an 'x' prefix, replacing the unprefixed text the setup methods
        // write.
        quantityText.text = 'x' + quantityTextToDisplay;
    }

    public void ToggleMenu(bool _state, bool _disablePlayer = false)
    {
        menuGO.SetActive(_state);

        if (_state)
        {
            // Time stays frozen until CloseMenu sets it back to 1.
            Time.timeScale = 0.0f;
            slider.value = 0.5f;
            lastMenuWeWere = PlayerGarden.instance.inMenu;
            PlayerGarden.instance.inMenu = 17;

            disablePlayerController = _disablePlayer;
            // Interaction, camera rotation and the held item are released and the cursor freed
            // only when requested. CloseMenu uses the stored flag to undo this.
            if (_disablePlayer)
            {
                InteractManager.instance.ToggleInteractGroup(false);

                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;

                PlayerGardenInventory.instance.ResetItemInHand();
            }
        }
    }

    public void CloseMenu()
    {
        Time.timeScale = 1.0f;
        ToggleMenu(false);

        // Clearing listeners keeps the next accept from repeating this move as well.
        onAcceptEvent.RemoveAllListeners();
        PlayerGarden.instance.inMenu = lastMenuWeWere; 

        print(disablePlayerController);

        if (disablePlayerController)
        {
            InventoryManager.instance.ShowCurrentBar();

            InteractManager.instance.ToggleInteractGroup(true);

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        }
    }

    public void SetupSlider(Sprite _icon, float _maxItems)
    {
        itemIconImage.sprite = _icon;
        maxItems = (int)_maxItems;
        percentage = 0.5f;

        // Mathf.RoundToInt rounds halves to even: at 0.5, 5 items give 2 and 7 give 4, while 1
        // item gives 0, which is raised to 1.
        int _number = Mathf.RoundToInt(maxItems * percentage);
        if (_number <= 0)
        {
            _number = 1;
        }

        quantityTextToDisplay = PolyLabs.ShortScale.ParseInt(_number);
        quantityText.text = quantityTextToDisplay;
    }

    public void SetupMaxItems(int _maxItems)
    {
        maxItems = _maxItems;


        int _number = Mathf.RoundToInt(maxItems * percentage);
        if (_number <= 0)
        {
            _number = 1;
        }

        quantityTextToDisplay = PolyLabs.ShortScale.ParseInt(_number);
        quantityText.text = quantityTextToDisplay;
    }

    public void Action_Accept()
    {
        onAcceptEvent.Invoke();
        CloseMenu();

        AudioManager2.instance.PlaySound("Inv_ChangeCategory");
    }

    public void Action_Cancel()
    {
        CloseMenu();

        AudioManager2.instance.PlaySound("Inv_ChangeCategory");
    }

    public void AdjustQuantity(float _newQuantity)
    {
        percentage = _newQuantity;
        int _number = Mathf.RoundToInt(maxItems * percentage);
        if (_number <= 0)
        {
            _number = 1;
        }
        string _quantityTextToDisplay = PolyLabs.ShortScale.ParseInt(_number);

        // The preview sound plays only when the displayed count changes, not on every slider step.
        if(quantityTextToDisplay != _quantityTextToDisplay)
        {
            quantityTextToDisplay = _quantityTextToDisplay;
            AudioManager2.instance.PlaySound("Inv_PreviewItem");
        }
    }

    /// <summary>
    /// Adds a listener on each call and relies on CloseMenu to clear it, so moves from earlier
    /// openings don't stack.
    /// </summary>
    public void SetupAcceptAction_InvToChest(ItemInfo itemInfo)
    {
        itemToMove = itemInfo;
        onAcceptEvent.AddListener(MoveItemsFromInvToChest);
    }

    public void MoveItemsFromInvToChest()
    {
        // Uses the same rounding and floor of 1 as the displayed count, so the amount moved
        // matches what was shown.
        int _number = Mathf.RoundToInt(maxItems * percentage);
        if (_number <= 0)
        {
            _number = 1;
        }

        UI_ChestManager.instance.SendItem_InvToChest(itemToMove, _number);
    }

    public void SetupAcceptAction_ChestToInv(ItemInfo itemInfo)
    {
        itemToMove = itemInfo;
        onAcceptEvent.AddListener(MoveItemsFromChestToInv);
    }

    public void MoveItemsFromChestToInv()
    {
        int _number = Mathf.RoundToInt(maxItems * percentage);
        if (_number <= 0)
        {
            _number = 1;
        }

        UI_ChestManager.instance.SendItem_ChestToInv(itemToMove, _number);
    }

    public int GetStackQuantity()
    {
        int _number = Mathf.RoundToInt(maxItems * percentage);
        if (_number <= 0)
        {
            _number = 1;
        }

        return _number;
    }
}
