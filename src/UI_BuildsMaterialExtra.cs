/*
 * Fills one row of extra materials with the localized item name, held and needed counts and icon.
 * With enough items it shows plain white text such as "Name [5/5]"; with too few, for example 2 of
 * 5, the name turns grey and the held count red through inline rich-text colour tags.
 */
using UnityEngine;
using PolyLabs;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

public class UI_BuildsMaterialExtra : MonoBehaviour
{
    public TextMeshProUGUI itemNameText;
    public Image itemImage;




    public void SetupInfo(string _name, int quantityInv, int quantityNeeded, Sprite _icon)
    {
        string name = LocalizationManager.GetTranslation_TermIfNull("Items/" + _name, _name);
        
        string newAmount = PolyLabs.ShortScale.ParseInt(quantityInv, 3, 10000, true);
        string needAmount = PolyLabs.ShortScale.ParseInt(quantityNeeded, 3, 10000, true);

        itemNameText.color = Color.white;

        if (quantityInv >= quantityNeeded)
        {
            itemNameText.text = name + " [" + newAmount + "/" + needAmount + "]";
        }
        else
        {
            //GIVE COLOR RED IF THE INVENTORY QUANTITY IS LESS THAN THE MINIMUM NEEDED
            itemNameText.text = "<color=grey>" + name + " </color><color=white>[</color><color=red>" + newAmount + "</color><color=white>/" + needAmount +"]";
        }

        

        

        itemImage.sprite = _icon;
    }


}
