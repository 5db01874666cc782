/*
 * Drops a falling object onto a random landing spot on one biome's unlocked islands. The three
 * public DoSpawn methods differ only in the prefab they pass to SpawnFromSky. SpawnFromSky gathers
 * the blocks of every unlocked isle generator of the biome at that index in SaveDataGarden's list
 * and makes up to 20 random picks. It creates the prefab high above and to one side of the first
 * usable spot, facing it, and hands it the landing point and the biome's props parent.
 */
using System.Collections.Generic;
using UnityEngine;

// Things that fall from the sky onto a biome's island: stars, minerals and drool meteorites.
public class AmbienceEventsManager : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so callers reach whichever component woke last.
    /// </summary>
    public static AmbienceEventsManager instance;

    public StarFromTheSky starPrefab;
    public StarFromTheSky mineralPrefab;
    public StarFromTheSky meteoriteDroolPrefab;

    public float spawnHeight = 60f;
    public float spawnSideOffset = 25f;

    void Awake()
    {
        instance = this;
    }

    public bool DoSpawnStar(int _biomeIndex)
    {
        return SpawnFromSky(starPrefab, _biomeIndex);
    }

    public bool DoSpawnMineral(int _biomeIndex)
    {
        return SpawnFromSky(mineralPrefab, _biomeIndex);
    }

    public bool DoSpawnMeteorite_Drool(int _biomeIndex)
    {
        return SpawnFromSky(meteoriteDroolPrefab, _biomeIndex);
    }

    // Returns false when the biome has no unlocked ground with a free landing spot.
    bool SpawnFromSky(StarFromTheSky _prefab, int _biomeIndex)
    {
        // Rejects a null prefab or an index outside IPG_List before any list is read.
        if (_prefab == null || _biomeIndex < 0 || _biomeIndex >= SaveDataGarden.instance.IPG_List.Count) return false;

        IsleParentGenerator _ipg = SaveDataGarden.instance.IPG_List[_biomeIndex].IsleParentGenerator;
        List<Transform> _blocks = new List<Transform>();
        for (int i = 0; i < _ipg.isleGenerators.Count; i++)
        {
            if (_ipg.isleGenerators[i].unlocked)
            {
                _blocks.AddRange(_ipg.isleGenerators[i].blocks);
            }
        }
        // With no unlocked isle, or no blocks on the unlocked ones, nothing is spawned.
        if (_blocks.Count == 0) return false;

        // Picks may repeat and aren't tracked. If all 20 land on blocks without a Block component,
        // blocks that aren't oneTime, or blocks with a zero position, the method returns false
        // even when a valid block exists.
        for (int i = 0; i < 20; i++)
        {
            Block _block = _blocks[Random.Range(0, _blocks.Count)].GetComponent<Block>();
            if (_block == null || !_block.oneTime) continue;

            Vector3 _hitPos = _block.GetPlayerPos();
            // A zero position from GetPlayerPos is taken as no usable landing spot, so this pick
            // is skipped.
            if (_hitPos == Vector3.zero) continue;

            // The normalized direction puts the spawn exactly spawnSideOffset away horizontally,
            // e.g. 25 units to the side and 60 units up with the defaults.
            Vector2 _side = Random.insideUnitCircle.normalized * spawnSideOffset;
            Vector3 _spawnPos = _hitPos + new Vector3(_side.x, spawnHeight, _side.y);

            // The rotation looks from the spawn point down toward the landing point.
            StarFromTheSky _star = Instantiate(_prefab, _spawnPos, Quaternion.LookRotation(_hitPos - _spawnPos));
            _star.SetupStar(_hitPos, _ipg.propsInIslandParent);
            return true;
        }
        return false;
    }
}
