/*
 * Fills one row of a build's material list with the localized item name, the held and needed
 * counts in brackets, and the icon; the text turns grey when the player holds fewer than needed,
 * for example 2 of 5.
 */
using UnityEngine;
using PolyLabs;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

public class UI_BuildMaterial : MonoBehaviour
{
    public TextMeshProUGUI itemNameText;
    public Image itemImage;




    public void SetupInfo(string _name, int quantityInv, int quantityNeeded, Sprite _icon)
    {
        string name = LocalizationManager.GetTranslation_TermIfNull("Items/" + _name, _name);
        
        string newAmount = PolyLabs.ShortScale.ParseInt(quantityInv, 3, 10000, true);
        string needAmount = PolyLabs.ShortScale.ParseInt(quantityNeeded, 3, 10000, true);

        itemNameText.text = name + "[" + newAmount + "/" + needAmount +"]";
        itemNameText.color = quantityInv >= quantityNeeded ? Color.white : Color.grey;

        itemImage.sprite = _icon;
    }


}
