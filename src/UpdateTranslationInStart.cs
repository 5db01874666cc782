/*
 * Localizes a TextMeshPro label once at Start, using its own text as the key under a prefix.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class UpdateTranslationInStart : MonoBehaviour
{
	public string prefix;

	public TextMeshProUGUI text;

	private void Start()
	{
		// For example, prefix "Menu" with text "Play" looks up "Menu/Play" and keeps "Play" when
		// no translation exists.
		string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull(prefix + "/" + text.text, text.text);
		// Translations store line breaks as the two characters backslash and n; this turns them
		// into real newlines.
		text.text = translation_TermIfNull.Replace("\\n", "\n");
	}
}
