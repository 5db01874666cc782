/*
 * Displays one crafting recipe card and lets the player pick it for crafting. SetupInfo decides
 * from the blocked flag and the lower-tier item's inventory count whether the recipe is usable,
 * and picks the icon colour and background sprite. Entering the card switches it to Preview, opens
 * the shared item tooltip with full or hidden info and raises its canvas above other cards;
 * leaving reverses this. Pressing a previewed, usable card passes itemInfo to CraftManager. Update
 * eases the icon and card tilt toward the target for the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UI_CraftRecipe : MonoBehaviour,IPointerDownHandler,IPointerEnterHandler,IPointerExitHandler {

    public ItemInfo itemInfo;
    
    public TextMeshProUGUI itemNameText;
    public Image itemImage;
    public Image slotBGImage;
    public Sprite unlockedSprite;
    public Sprite unlockedExtraSprite;
    public Sprite blockedSprite;
    public Transform cardMoveTrans;
    public RectTransform cardRectTrans;
    public RectTransform cardRectTransform;
    /// <summary>
    /// World-space offset added to the tooltip's finalPos when the icon flies toward it in Preview.
    /// </summary>
    public Vector3 offset = new Vector3(0f, 0.005f, 0f);
    
    public float animationSpeed = 15;

    public Vector2 tooltipSize;
    
    private bool blocked;
    /// <summary>
    /// True when the recipe needs no lower-tier item or at least one of it is in the inventory;
    /// recomputed on each SetupInfo.
    /// </summary>
    private bool weHaveLowerTier; // Si tenemos item de nivel_1.0 el me lo deja craftear
    
    
    // Dependiendo de qué estado se coja se hará la animación al hacer un hover sobre la carta o no
    public enum State { 
        Normal, 
        Preview,
    }
    public Canvas canvas;
    [HideInInspector]
    public int initialSortZ = 0;
    
    public State slotState;
    
    private void Start() {
    }

    /// <summary>
    /// itemInfo must already be assigned, since the lower-tier check reads it.
    /// </summary>
    public void SetupInfo(string _name, Sprite _icon, bool _blocked, bool _baseRecipe) {
        blocked = _blocked;
        
        itemImage.sprite = _icon;
        
        // Si estamos mirando la receta de un item de nivel-x y no tenemos su nivel anterior no lo desbloquea
        weHaveLowerTier = false;
        // && binds tighter than ||, so this reads (lower tier exists and is held) or (there is no
        // lower tier).
        if (itemInfo.lowerTierItemCraft != null && InventoryManager.instance.itemsInInv[itemInfo.lowerTierItemCraft.itemID] >= 1 || itemInfo.lowerTierItemCraft == null) {
		    weHaveLowerTier = true;
	    }
        
        // Image color
        itemImage.color = ((blocked || !weHaveLowerTier)) ? Color.black : Color.white;
        
        // Earlier cards draw above later ones: initialSortZ 3 gives order 2097, below a card with
        // 0 at 2100.
        canvas.sortingOrder = 2100 - initialSortZ;
        
        // SlotBG
        if (blocked) {
	        slotBGImage.sprite = blockedSprite;
        } else {
	        // Si tenemos el nivel_1.0
	        if (weHaveLowerTier) {
		        if (_baseRecipe) {
			        slotBGImage.sprite = unlockedSprite;
		        } else {
			        slotBGImage.sprite = unlockedExtraSprite;
		        }
	        } else {
		        // An unblocked recipe whose lower tier is missing still gets the blocked
		        // background.
		        slotBGImage.sprite = blockedSprite;
	        }
        }
    }
    
    private void Update() {
        switch (slotState) {
            case State.Normal:
                itemImage.transform.localPosition = Vector3.Lerp(itemImage.transform.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);

                // Normal tilts the card -10 degrees about Z; Preview eases it upright.
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation,Quaternion.Euler(0,0,-10),Time.unscaledDeltaTime * animationSpeed);

                itemImage.transform.localScale = Vector3.Lerp(itemImage.transform.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * animationSpeed);
            break;
            case State.Preview:
                // Sets world position rather than localPosition, moving the icon toward the
                // tooltip; Normal then eases localPosition back to zero.
                itemImage.rectTransform.position = Vector3.Lerp(itemImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12);
               
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation,Quaternion.identity,Time.unscaledDeltaTime * animationSpeed);

                itemImage.transform.localScale = Vector3.Lerp(itemImage.transform.localScale, new Vector3(1.5f, 1.5f, 1f), Time.unscaledDeltaTime * animationSpeed);
            break;
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
	    if (slotState == State.Preview) {
		    if (!blocked && weHaveLowerTier) {
                CraftManager.instance.SelectItemToCraft(itemInfo);
                UI_Tooltip_Item.instance.ToggleState(false);
		    }
	    }
    }

    public void OnPointerEnter(PointerEventData eventData) {

		slotState = State.Preview;
		AudioManager2.instance.PlaySound("Inv_PreviewItem");

        if (!blocked && weHaveLowerTier) {
	        // Checks the inventory again at hover time, so hidden info is shown if the lower-tier
	        // item has left the inventory since SetupInfo.
	        if ((itemInfo.lowerTierItemCraft != null && InventoryManager.instance.itemsInInv[itemInfo.lowerTierItemCraft.itemID] >= 1) || itemInfo.lowerTierItemCraft == null) {
		        UI_Tooltip_Item.instance.ToggleState(true);
		        InventoryManager.instance.SetSelectedCraftItemInfo_On(itemInfo);
	        } else {
		        UI_Tooltip_Item.instance.ToggleState(true);
		        UI_Tooltip_Item.instance.SetInfo_Hide(itemInfo);
	        }
		} else {
			UI_Tooltip_Item.instance.ToggleState(true);
			UI_Tooltip_Item.instance.SetInfo_Hide(itemInfo);
		}
		// 2105 sits above the 2100 base, so the hovered card covers every card whose initialSortZ
		// is 0 or more.
		canvas.sortingOrder = 2105;

    }

    public void OnPointerExit(PointerEventData eventData) {
	    if (slotState == State.Preview) {
		    slotState = State.Normal;
		    canvas.sortingOrder = 2100 - initialSortZ;
		    UI_Tooltip_Item.instance.ToggleState(false);
	    }
    }

    /// <summary>
    /// Losing focus resets only the state, so the icon eases back; the sorting order and the
    /// tooltip are left unchanged here.
    /// </summary>
    private void OnApplicationFocus(bool focus) {
	    if (!focus) {
		    slotState = State.Normal;
	    }
    }
}
