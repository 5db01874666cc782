/*
 * Data asset listing one archipelago's islands, each with a world position and its biome data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Archipelago Info", menuName = "Archipelago Info")]

public class ArchipelagoInfo : ScriptableObject
{
    public Island[] islands;

    [System.Serializable]
    public class Island 
    {

        public Vector3 islandPosition;
        public BiomeInfo biomeInfo;


    }
}
