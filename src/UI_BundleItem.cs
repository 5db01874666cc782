/*
 * Row showing a bundle item's name and icon; UpdateText changes only the name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_BundleItem : MonoBehaviour
{
	public TextMeshProUGUI itemNameText;

	public Image itemIcon;

	public void Setup(string _name, Sprite _icon)
	{
		itemNameText.text = _name;
		itemIcon.sprite = _icon;
	}

	public void UpdateText(string _name)
	{
		itemNameText.text = _name;
	}
}
