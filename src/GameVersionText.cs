/*
 * Writes the persistent GameVersionManager's version string into a label once, in Start.
 */
using TMPro;
using UnityEngine;

public class GameVersionText : MonoBehaviour
{
    public TextMeshProUGUI versionText;

    private void Start()
    {
        versionText.text = GameVersionManager.instance.GetGameVersion();
    }
}
