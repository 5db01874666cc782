/*
 * Scene singleton that builds an island generator from the current archipelago's data and returns
 * that generator's save data to the caller.
 */
using UnityEngine;

public class ArchipelagoManager : MonoBehaviour
{
    public static ArchipelagoManager instance;

    public Block[] blocksList;
    public int archipelagoIndex;

    public IsleParentGenerator isleParentGeneratorPrefab;

    public ArchipelagoInfo[] archipelagosInfoList;

    void Awake()
    {

        // Each Awake overwrites the static reference, so the last instance to wake is the one
        // other code reaches.
        instance = this;

    }

    public SaveData_IPG SpawnNewIsland(int _biomeIndex)
    {

        // _biomeIndex selects the island slot within archipelago archipelagoIndex, so both must be
        // in range of their arrays.
        var isleParentGenerator = Instantiate(isleParentGeneratorPrefab, archipelagosInfoList[archipelagoIndex].islands[_biomeIndex].islandPosition, Quaternion.identity);

        var biomeInfo = archipelagosInfoList[archipelagoIndex].islands[_biomeIndex].biomeInfo;

        isleParentGenerator.gameObject.name = biomeInfo.biomeName;
        isleParentGenerator.SetUpIslandInfo(biomeInfo);

        return isleParentGenerator.saveData_IPG;
    }
}
