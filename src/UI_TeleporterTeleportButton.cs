/*
 * A list button that stores the teleporter index and name given to Setup, and on
 * TeleportToLocation passes that index to the TeleportPlatformManager singleton.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_TeleporterTeleportButton : MonoBehaviour
{
    public int teleporterIndex;

    public TextMeshProUGUI teleporterNameText;

    public void Setup(int _index, string _name)
    {
        teleporterIndex = _index;
        teleporterNameText.text = _name;
    }

    public void TeleportToLocation()
    {
        TeleportPlatformManager.instance.TeleportPlayerToLocation(teleporterIndex);
    }
}
