/*
 * Fills a tip row with its text and key icon, hiding the icon object when no sprite is given.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KeyTip : MonoBehaviour
{
    public TextMeshProUGUI tipText;
    public Image keyIconImage;

    public void SetTipInfo(string _tip, Sprite _keyIcon)
    {
        tipText.text = _tip;
        keyIconImage.sprite = _keyIcon;
        keyIconImage.gameObject.SetActive(_keyIcon != null);
    }
}
