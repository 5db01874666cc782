/*
 * Keeps one equipped artifact per slot index, holding on to the highest tier offered, and reports
 * that artifact's efficiency and tier with fixed defaults for empty slots.
 */
using UnityEngine;

public class ArtifactsManager : MonoBehaviour
{

    public static ArtifactsManager instance;

    public ItemInfo[] artifactsInUseList;

    // Slots the int-indexed callers leave free (1-4, 6, 7, 9, 10 are taken).
    public enum ArtifactType { Wallet = 0, Ukelele = 5, Trident = 8, Piggybank = 11, Clover = 12 }


    void Awake()
    {
        instance = this;
    }


    public void SetArtifactInUse(ItemInfo _artifactItem, int _artifactIndex,int _artifactTier)
    {

        // An empty slot always takes the item; a filled one is replaced only by a strictly higher
        // tier, so offering tier 2 over a tier 2 keeps the old item while tier 3 replaces it.
        if (artifactsInUseList[_artifactIndex] == null || artifactsInUseList[_artifactIndex].artifactTier < _artifactTier)
        {
            artifactsInUseList[_artifactIndex] = _artifactItem;
        }

    }

    public float GetArtifactEfficiency(int _artifactIndex)
    {
        // An empty slot counts as zero efficiency.
        return artifactsInUseList[_artifactIndex] == null ? 0: artifactsInUseList[_artifactIndex].artifactEfficiency;

    }

    public int GetArtifactTier(int _artifactIndex)
    {
        // -1 marks an empty slot and sits below any tier of zero or more.
        return artifactsInUseList[_artifactIndex] == null ? -1 : artifactsInUseList[_artifactIndex].artifactTier;

    }


}
