/*
 * Disk asset data: name and suffix pools, a usage range slider of 10–50, and lists of good and bad
 * perks.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Disc Info", menuName = "Disc Info")]
public class FloppyDiskInfo : ScriptableObject
{
    public string[] possibleNames;
    public string[] sufix;
    [MinMaxSlider(10f, 50f)]
    public Vector2 minUsage;

    public FloppyDiskPerksInfo[] perks_Good;
    public FloppyDiskPerksInfo[] perks_Bad;
}
