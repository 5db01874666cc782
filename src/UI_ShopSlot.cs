/*
 * One upgrade cell in the credit shop. SetupInfo shows the upgrade icon (black if locked), sets
 * the canvas order and the blocked overlay, and picks a background sprite from the current tier
 * and the player's credits. Pointer events set a target scale that Update eases toward and raise
 * the slot's canvas while hovered. Left releases go to UI_CreditShopManager for selection, and
 * right releases toggle an upgrade that is already owned.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_ShopSlot : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public UpgradeInfo upgradeInfo;
    [Space(10)]
    public TextMeshProUGUI quantityText;
    public Image itemIconImage;
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;
    public Vector2 tooltipSize;
    public float animationSpeed = 30f;
    public Canvas canvas;
    public Sprite questionIcon;
    public GameObject blockedGO;
    public Image slotImageBG;
    public Sprite slotBGIcon_cantBuy;
    public Sprite slotBGIcon_canBuy;
    public Sprite slotBGIcon_empty;
    public Sprite slotBGIcon_completed;

    [HideInInspector]
    public int initialSortZ;

    bool unlocked;

    public enum State
    {
        Normal,
        Preview,
    }
    public State slotState;

    void Update()
    {
        // Eases the card's scale toward tooltipSize using unscaled time, so press and hover
        // feedback also works while the game is paused.
        cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, tooltipSize, Time.unscaledDeltaTime * animationSpeed);
    }

    public void SetupInfo(UpgradeInfo _upgradeInfo, bool _unlocked)
    {
        unlocked = _unlocked;

        itemIconImage.sprite = _upgradeInfo.upgradeIcon;

        // upgradeInfo is stored only when the slot is unlocked. A locked slot keeps whatever it
        // held before and shows a black silhouette of the icon.
        if (unlocked)
        {
            upgradeInfo = _upgradeInfo;
            itemIconImage.color = Color.white;
        }
        else
        {
            itemIconImage.color = Color.black;
        }

        // The resting order is 2100 minus initialSortZ, so 5 gives 2095. Hovering sets 2105, which
        // is above any slot with a non-negative initialSortZ.
        canvas.sortingOrder = 2100 - initialSortZ;

        blockedGO.SetActive(upgradeInfo != null ? UpgradesData.instance.blockedSkillsList.Contains(upgradeInfo.upgradeIndex) : false);

        UpdateBuyBGIcon();

    }

    public void UpdateBuyBGIcon()
    {
        if (upgradeInfo == null)
        {
            if (slotImageBG != null) slotImageBG.sprite = slotBGIcon_empty;
        }
        else
        {
            // The current tier doubles as the index of the next cost. At tier 1 with three costs
            // the price is costList[1]. Tier 3 reaches the end of the list and shows the completed
            // sprite.
            if (UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] < upgradeInfo.costList.Length)
            {
                int creditCost = upgradeInfo.costList[UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]]; // car index
                if (PlayerGarden.instance.credits >= creditCost)
                {
                    if (slotImageBG != null) slotImageBG.sprite = slotBGIcon_canBuy; // si on a l'argent pour achteter
                }
                else
                {
                    if (slotImageBG != null) slotImageBG.sprite = slotBGIcon_cantBuy; // si on na pas l'argent pour achteter
                }
            }
            else
            {
                if (slotImageBG != null) slotImageBG.sprite = slotBGIcon_completed;
            }
        }
    }

    #region POINTER

    /// <summary>
    /// A press shrinks the card to 0.9, and the release pops it back to 1.2.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if(eventData.button == PointerEventData.InputButton.Left)
        {
            tooltipSize = new Vector3(.9f, .9f, 1);
        }
        else if(eventData.button == PointerEventData.InputButton.Right)
        {
            // Right-click feedback and toggling apply only to upgrades bought at least once.
            if (upgradeInfo != null && UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] >= 1)
                tooltipSize = new Vector3(.9f, .9f, 1);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            tooltipSize = new Vector3(1.2f, 1.2f, 1);
            AudioManager2.instance.PlaySound("Inv_ChangeCategory");

            if (unlocked)
            {
                // Clicking a locked slot clears the selection panel instead of showing its info.
                UI_CreditShopManager.instance.SetSelectedItemInfo_On(upgradeInfo, this);
            }
            else
            {
                UI_CreditShopManager.instance.SetSelectedItemInfo_Off();
            } 
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (upgradeInfo != null && UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] >= 1)
            {
                tooltipSize = new Vector3(1.2f, 1.2f, 1);
                UI_CreditShopManager.instance.ToggleUpgradeFromButton(this);
            }
        }

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        slotState = State.Preview;

        canvas.sortingOrder = 2105;

        tooltipSize = new Vector3(1.2f, 1.2f, 1);
        AudioManager2.instance.PlaySound("Inv_PreviewItem");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            slotState = State.Normal;

            // Restores the resting order and scale that applied before the hover.
            canvas.sortingOrder = 2100 - initialSortZ;

            tooltipSize = new Vector3(1, 1, 1);
        }
    }

    #endregion
}
