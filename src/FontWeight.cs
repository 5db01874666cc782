/*
 * Keeps this inspector weight field and the sibling TextMeshProUGUI font weight in sync.
 */
using TMPro;
using UnityEngine;

public class FontWeight : MonoBehaviour
{
	public TMPro.FontWeight Weight = TMPro.FontWeight.Regular;

	private void OnEnable()
	{
		Weight = GetComponent<TextMeshProUGUI>().fontWeight;
	}

	private void OnValidate()
	{
		GetComponent<TextMeshProUGUI>().fontWeight = Weight;
	}
}
