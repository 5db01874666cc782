/*
 * An asset describing one upgrade: its index into the UpgradesData tier arrays, its texts, its
 * icon, its per-tier costs and an event for skill changes. The two public methods can be hooked to
 * that event in the inspector to recheck build range or refresh monolith expansion prices.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "New Upgrade", menuName = "Upgrade")]
public class UpgradeInfo : ScriptableObject
{
    public UnityEvent onUpdateSkillEvent;

    public int upgradeIndex;
    public int skillGroup;

    [Space]
    public string upgradeName;
    [TextArea(3, 3)]
    public string upgradeDesc;
    public float[] replaceStats;
    public Sprite upgradeIcon;

    public Material upgradeBookMaterial;

    [Space]
    public int[] costList;

    public int numberOfSkillsNeededBought;

    #region Invoke Functions
    public void Update_Build_UpdateBuildRange()
    {
        PlayerGardenInventory.instance.CheckDistanceBuild();
    }

    public void Update_MonolithPrice()
    {
        for (int i = 0; i < SaveDataGarden.instance.IPG_List.Count; i++)
        {
            // Isles without a current expansion monolith are skipped.
            if (SaveDataGarden.instance.IPG_List[i].IsleParentGenerator.currExpansionMonolith != null)
            {
                SaveDataGarden.instance.IPG_List[i].IsleParentGenerator.currExpansionMonolith.biomeExpansion.UpdateExpansionPrice();
            }
        }

    }
    #endregion
}
