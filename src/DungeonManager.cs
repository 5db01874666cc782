/*
 * Holds dungeon data: a current floor number, map textures, and a table pairing pixel colours with
 * IslePartInfo entries.
 */
using UnityEngine;

public class DungeonManager : MonoBehaviour
{
    public int currFloor;

    public Texture2D[] maps;
    public MapPixel[] islePartsArray;

    private void Start()
    {

    }



    private void Update()
    {



    }


    


    /// <summary>
    /// Serializable, so the colour-to-part pairs appear as an editable array in the Inspector.
    /// </summary>
    [System.Serializable]
    public class MapPixel
    {
        public Color pixel;
        public IslePartInfo islePartsInfo;
    }

}
