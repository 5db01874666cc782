/*
 * Builds a shop panel from serialized upgrade groups and shows details for one selected upgrade.
 * The group on show is currSortIndex. SetSortIndex changes it, rebuilds through UpdateShop, and a
 * moment later selects the first slot under shopSlotsParent. SetSelectedItemInfo_On stores the
 * chosen UpgradeInfo and fills in its icon, name and localized description. UpdateUpgradesPoints
 * then reads the tier from UpgradesData.instance.skillsTiers to show the next price and the filled
 * tier markers.
 */
using System;
using Extensions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last ShopManager to wake is the one other code reaches through this
    /// field.
    /// </summary>
    public static ShopManager instance;

    public UpgradeGroup[] upgradeGroups;

    [Space]
    public UI_ShopSlot shopSlotPrefab;
    public Transform shopSlotsParent;
    /// <summary>
    /// Index into upgradeGroups; indices 0 and 1 are the two groups that have tab buttons below.
    /// </summary>
    [HideInInspector] public int currSortIndex;

    public UpgradeInfo upgradeInfo;
    public GameObject selectedShopGO;
    public Image selectedShopImage;
    public TextMeshProUGUI selectedShopNameText, selectedShopTypeText;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI totalCoinsText;

    public Button shopButton_Content, shopButton_Skills;

    public GameObject[] pointsArray;

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Update Shop
        UpdateShop();
    }

    public void UpdateShop()
    {
        // Delete old slots
        for (int i = 0; i < shopSlotsParent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // this loop and every old child is visited.
            Destroy(shopSlotsParent.GetChild(i).gameObject);
        }

        // Update shop
        UpgradeInfo[] currUpgradeGroup = upgradeGroups[currSortIndex].upgradesList;
        for (int i = 0; i < currUpgradeGroup.Length; i++)
        {
        }

        // The tab button of the group already on show is disabled and the other stays clickable;
        // e.g. index 1 disables shopButton_Skills only.
        shopButton_Content.interactable = (currSortIndex == 0) ? false : true;
        shopButton_Skills.interactable = (currSortIndex == 1) ? false : true;
    }

    public void SetSortIndex(int _index)
    {
        currSortIndex = _index;
        UpdateShop();

        // Waiting 0.02 s lets the deferred Destroy of the old slots run first, so child 0 is not
        // read from a slot that is about to go.
        Invoke(nameof(SetInitialUpgrade), 0.02f);
    }

    void SetInitialUpgrade()
    {
        // Precondition: shopSlotsParent has at least one child carrying UI_ShopSlot, or GetChild
        // throws.
        SetSelectedItemInfo_On(shopSlotsParent.GetChild(0).GetComponent<UI_ShopSlot>().upgradeInfo);
    }

    public void SetSelectedItemInfo_On(UpgradeInfo _upgradeInfo)
    {
        // Show desc canvas
        selectedShopGO.SetActive(true);

        // Set Upgrade Info
        upgradeInfo = _upgradeInfo;

        // Update Items
        selectedShopImage.sprite = _upgradeInfo.upgradeIcon;
        selectedShopNameText.text = _upgradeInfo.upgradeName;

        // Set upgrade desc
        if (_upgradeInfo.replaceStats.Length >= 1)
        {
            // The current tier picks which stat replaces the "$$" marker; e.g. tier 2 with
            // replaceStats {"5","10","15"} inserts "15" in green. The tier must stay below
            // replaceStats.Length.
            int index = UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex];
            // The lookup key is "Upgrades/" plus the raw description, and the raw description is
            // passed as the second argument.
            string upgradeDesc = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + _upgradeInfo.upgradeDesc, _upgradeInfo.upgradeDesc);
            upgradeDesc = upgradeDesc.Replace("$$", "<color=green>" + _upgradeInfo.replaceStats[index] + "</color>");

            selectedShopTypeText.text = upgradeDesc;
        }
        else
        {
            string upgradeDesc = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + _upgradeInfo.upgradeDesc, _upgradeInfo.upgradeDesc);
            selectedShopTypeText.text = upgradeDesc;
        }

        // Update Upgrade Points UI
        UpdateUpgradesPoints();
    }

    void UpdateUpgradesPoints()
    {
        // Set info text
        if (UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] < upgradeInfo.costList.Length)
        {
            priceText.gameObject.SetActive(true);
            // The tier doubles as the index of the next level's cost: tier 0 shows costList[0],
            // and once the tier reaches costList.Length the price is hidden.
            priceText.text = upgradeInfo.costList[UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]].ToString();
        }
        else
        {
            priceText.gameObject.SetActive(false);
        }

        // Set point array
        for (int i = 0; i < pointsArray.Length; i++)
        {
            // Every point and its child 1 are reset first, so markers left from a previously
            // selected upgrade with more levels do not stay visible.
            pointsArray[i].SetActive(false);
            pointsArray[i].transform.GetChild(1).gameObject.SetActive(false);
        }

        // Points Needed
        for (int i = 0; i < upgradeInfo.costList.Length; i++)
        {
            // One point is shown per cost entry, then child 1 of the first tier points is lit;
            // e.g. three costs at tier 1 show three points with one filled. pointsArray needs at
            // least costList.Length entries, each with two children.
            pointsArray[i].SetActive(true);
        }

        // Points Filler
        for (int i = 0; i < UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex]; i++)
        {
            pointsArray[i].transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    public void BuyUpgrade()
    {
    }

    [Serializable]
    public class UpgradeGroup
    {
        public string upgradeGroupName;
        /// <summary>
        /// UpdateShop reads the upgradesList of the group at currSortIndex.
        /// </summary>
        public UpgradeInfo[] upgradesList;
    }
}
