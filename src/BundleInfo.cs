/*
 * Asset pairing an upgrade and a material with the items and quantities needed to complete it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Bundle Info", menuName = "Bundle Info")]

public class BundleInfo : ScriptableObject
{
    public UpgradeInfo upgradeInfo;
    public Material bundleMaterial;
    public ItemNeeded[] itemsNeededArray;

    [System.Serializable]
    public class ItemNeeded
    {
        public ItemInfo itemInfo;
        /// <summary>
        /// Each required item defaults to a quantity of one.
        /// </summary>
        public int quantityNeeded = 1;
    }
}
