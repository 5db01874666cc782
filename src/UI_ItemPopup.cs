/*
 * Shows a pickup notice with the item's localized name, the amount gained and the total held. Once
 * timeToDestroy seconds of scaled time run out, it removes itself from InventoryManager's list and
 * destroys its GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_ItemPopup : MonoBehaviour
{
    [HideInInspector] public int itemID;

    public TextMeshProUGUI itemNameText;
    public Image itemImage;
    public Animator anim;

    [Space] public float timeToDestroy = 4.0f;

    /// <summary>
    /// Running sum of the amounts this popup has shown, so repeated pickups merge: +3 then +2 reads
    /// "+5".
    /// </summary>
    public int quantityOld;

    void Update()
    {
        timeToDestroy -= Time.deltaTime;

        if(timeToDestroy <= 0.0f)
        {
            InventoryManager.instance.RemoveFromList(this);
            Destroy(this.gameObject);
        }
    }

    public void SetupInfo(int _itemID ,string _name, Sprite _icon, int quantity, int _newQuantity)
    {
        quantityOld += _newQuantity;
        string itemQuantity = PolyLabs.ShortScale.ParseInt(quantity);
        string newItemQuantity = PolyLabs.ShortScale.ParseInt(_newQuantity);

        itemID = _itemID;

        // Looks up the "Items/" term for the name, passing the raw name as the fallback argument.
        string itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + _name, _name);
        itemNameText.text = "" + itemName + " <color=grey><i>+" + newItemQuantity + "</i></color> <color=#d1d1d1>[" + itemQuantity + "]</color>";
        itemImage.sprite = _icon;
    }

    public void UpdateInfo(string _name, int quantity, int _newQuantity, int _oldQuantity)
    {
        string itemQuantity = PolyLabs.ShortScale.ParseInt(quantity);
        quantityOld += _newQuantity;
        string newItemQuantity = PolyLabs.ShortScale.ParseInt(quantityOld);

        string itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + _name, _name);
        itemNameText.text = "" + itemName + " <color=grey><i>+" + newItemQuantity + "</i></color> <color=#d1d1d1>[" + itemQuantity + "]</color>";
        // Disabling and re-enabling the Animator restarts its default animation, so the popup
        // replays when updated.
        anim.enabled = false;
        anim.enabled = true;
    }
}
