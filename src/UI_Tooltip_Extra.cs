/*
 * Holds one extra stat row in the item tooltip, made of two icons and a line of text in a given
 * color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Tooltip_Extra : MonoBehaviour
{
	public Image itemIcon;

	public Image itemIcon2;

	public TextMeshProUGUI itemText;

	public void Setup(Sprite _sp, Sprite _sp2, string _text, Color _color)
	{
		itemIcon.sprite = _sp;
		itemIcon2.sprite = _sp2;
		itemText.text = _text;
		itemText.color = _color;
	}
}
