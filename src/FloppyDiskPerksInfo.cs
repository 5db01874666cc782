/*
 * Asset for one disk perk: a perk index, a description and a usage range within 0–100.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Disc Perk Info", menuName = "Disc Perk Info")]
public class FloppyDiskPerksInfo : ScriptableObject
{
    public int indexPerk;
    public string perkDescription;
    [MinMaxSlider(0f, 100f)]
    public Vector2 usage;
}
