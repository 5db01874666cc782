/*
 * Room data asset: candidate map textures, terrain prefabs per pixel colour for ground, ceiling
 * and three wall heights, and prop sets per colour with a spawn chance per tile and weighted
 * props.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Room Info", menuName = "Room Info")]
public class RoomInfo:ScriptableObject{

    [Header("MAP")]
    public int mapHeight;
    public GameObject doorPrefab;
    public Texture2D[] possibleMaps;

    public MapPixel[] terrainArray;



    [Header("PROPS")]
    public MapPixelProp[] pixelsProps;

    [System.Serializable]
    public class Prop{
        public GameObject prefab;
        public Vector3 offset;
        /// <summary>
        /// Relative weight among the props of one MapPixelProp; prob is hidden from the Inspector
        /// and nothing in this asset sets it.
        /// </summary>
        public float score = 1;
        [Range(0,16)]
        public float randomRotation = 10;
        public bool destroyNearPlayer;
        public int inRadiusToDestroy;
        [HideInInspector]
        public float prob;
    }
      [System.Serializable]
    public class MapPixelProp{
        public Color pixel;
        [Range(0,1)]
        public float probToSpawnInTile;
        public Prop[] propsArray;

        
    }





    [System.Serializable]
    public class MapPixel{
        public Color pixel;
        public GameObject prefabGround;
        public GameObject prefabCeiling;
        public GameObject prefabWall_Bottom;
        public GameObject prefabWall_Mid;
        public GameObject prefabWall_Top;
        
    }
}
