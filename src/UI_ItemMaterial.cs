/*
 * Fills one material row with a translated item name, a have/needed count and an icon. The text is
 * white once the current count reaches the required count, and grey before that.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_ItemMaterial : MonoBehaviour
{
    public TextMeshProUGUI itemNameText;
    public Image itemImage;

    private void Start()
    {
    }

    public void SetupInfo(string _name, Sprite _icon, int _currItems, int _maxItems)
    {
        // The term looked up is the name prefixed with "Items/", and the raw name is passed
        // alongside it.
        string translatedName = LocalizationManager.GetTranslation_TermIfNull("Items/" + _name, _name);

        this.itemNameText.text = translatedName + "[" + QuataVo.ShortScale.ParseInt(_currItems, 3, 10000, true) + "/" + QuataVo.ShortScale.ParseInt(_maxItems, 3, 10000, true) + "]";
        // With 4 of 5 the text is grey; at 5 of 5 or more it turns white.
        this.itemNameText.color = (_currItems >= _maxItems) ? Color.white : Color.grey;
        this.itemImage.sprite = _icon;
    }
}
