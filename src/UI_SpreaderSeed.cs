/*
 * One seed entry in the spreader menu, showing an item's name and icon. Activating it passes its
 * ItemInfo to UI_SpreaderManager.AddSeedToMachine.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_SpreaderSeed : MonoBehaviour
{
    public ItemInfo itemInfo;
    public TextMeshProUGUI itemNameText;
    public Image itemImage;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetupInfo(ItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;

        itemNameText.text = itemInfo.itemName;
        itemImage.sprite = itemInfo.itemIcon;
    }

    public void EnterSeedToSpreader()
    {
        UI_SpreaderManager.instance.AddSeedToMachine(itemInfo);
    }
}
