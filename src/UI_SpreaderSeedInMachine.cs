/*
 * Shows one entry's name and icon: SetupInfo copies them into the text and image fields, while
 * Start and DestroySeed have empty bodies.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_SpreaderSeedInMachine : MonoBehaviour
{
    public ItemInfo itemInfo;
    public TextMeshProUGUI itemNameText;
    public Image itemImage;
    public Image progressBar;

    private void Start()
    {

    }

    public void SetupInfo(string _name, Sprite _icon)
    {
        itemNameText.text = _name;
        itemImage.sprite = _icon;
    }

    public void DestroySeed()
    {

    }
}
