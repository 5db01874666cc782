/*
 * Holds one island part's generation settings: weighted block groups, weighted terrain-type
 * indices for base, extra and sand, height settings, special objects, ambience and a resource
 * multiplier. Scores are turned into probabilities on each draw, and a roulette pick returns an
 * entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New IslePart Info", menuName = "IslePart Info")]
public class IslePartInfo : ScriptableObject
{
    [Header("BASE BLOCK")]
    public BlockGroup[] blocksArray_Base;

    [System.Serializable]
    public class BlockGroup
    {
        public GameObject[] blockGroupPrefabs;
        /// <summary>
        /// Filled in by Setup from score; its value in the asset is not used.
        /// </summary>
        [HideInInspector] public float prob;
        public float score = 1;
    }


    public Texture2D[] possibleMaps;

    [System.Serializable]
    public class MapPixel
    {
        public Color pixel;
        public GameObject[] blockPrefabsList;
    }


    /// <summary>
    /// Normalises the scores into probabilities that sum to 1: scores 1 and 3 give 0.25 and 0.75.
    /// </summary>
    private void Setup()
    {
        float total = 0f;
        for (int i = 0; i < blocksArray_Base.Length; i++)
        {
            total += blocksArray_Base[i].score;
        }
        for (int i = 0; i < blocksArray_Base.Length; i++)
        {
            blocksArray_Base[i].prob = blocksArray_Base[i].score / total;
        }
    }

    /// <summary>
    /// Recomputes the probabilities on every call, so score edits take effect at once.
    /// </summary>
    public GameObject GetBlockGO_Extra()
    {
        Setup();

        int cur = 0;
        float psum = Random.Range(0f, 1f);
        // Roulette selection: with probabilities 0.25 and 0.75, psum 0.6 drops to 0.35, then to
        // -0.4, which leaves cur at 2; the decrement then selects index 1.
        while (psum > 0.0f)
        {
            psum -= blocksArray_Base[cur].prob;
            cur++;
        }
        cur--;

        // Returns a uniformly chosen prefab from the chosen group.
        return blocksArray_Base[cur].blockGroupPrefabs[Random.Range(0, blocksArray_Base[cur].blockGroupPrefabs.Length)];
    }


    [Header("TERRAIN TYPES")]
    public BlockTypeIndex[] blockTypes_Base;
    public BlockTypeIndex[] blockTypes_Extra;
    public BlockTypeIndex[] blockTypes_Sand;

    [System.Serializable]
    public class BlockTypeIndex
    {
        public int blockTypeIndex;
        [HideInInspector] public float prob;
        public float score = 1;
    }

    private void Setup_BlockType_Base(BlockTypeIndex[] _indexList)
    {
        float total = 0f;
        for (int i = 0; i < _indexList.Length; i++)
        {
            total += _indexList[i].score;
        }
        for (int i = 0; i < _indexList.Length; i++)
        {
            _indexList[i].prob = _indexList[i].score / total;
        }
    }

    /// <summary>
    /// The same weighted draw as GetBlockGO_Extra, applied to whichever index array is passed in,
    /// and it returns that entry's blockTypeIndex.
    /// </summary>
    public int GetBlockType_Base(BlockTypeIndex[] _indexList)
    {
        Setup_BlockType_Base(_indexList);

        int cur = 0;
        float psum = Random.Range(0f, 1f);
        while (psum > 0.0f)
        {
            psum -= _indexList[cur].prob;
            cur++;
        }
        cur--;

        return _indexList[cur].blockTypeIndex;
    }

    [Header("CONFIGS")]
    public int baseHeight = 10;
    [MinMaxSlider(-15, 15)] public Vector2 minMaxMoreHeightBaseBlock;
    [Range(0, 1)] public float probMoreHeightBaseBlock = 0.5f;

    [Range(-15, 15)] public float heightToBeSand = -5.5f;


    [Header("SPECIAL OBJECTS")]
    public int TEST;

    public SpecialObject[] specialObjects;

    [System.Serializable]
    public class SpecialObject
    {
        public GameObject specialObjectPrefab;
        [HideInInspector] public float prob;
        public float score = 1;
    }

    [Header("AMBIENCE")]
    public GameObject[] ambienceParticlesGO;

    public Vector3 offset;

    [Header("RESOURCE GENERATION")]
    public float mult_ResourceGeneration = 1;
}
