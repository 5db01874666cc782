/*
 * Defines an asset type, made from the asset menu, holding one building material's index, name,
 * textures, recolor flag, set-material sound name, footstep sound index and item cost list.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Material Info", menuName = "Material Info")]
public class BuildsMaterialInfo : ScriptableObject
{
    public int materialIndex;
    public string materialName;
    public Texture2D[] materialsTextureList;
    public bool canRecolor = false;
    public string sfx_SetMaterial = "Item_ChangeMat_Wood"; //ON INTERACT SFX
    public int footstepsSoundIndex = 4; //WOOD
    public ItemMaterial[] itemMaterialList;

    [System.Serializable]
    public class ItemMaterial
    {
        public ItemInfo itemInfo;
        public int quantityNeeded = 1;
    }
}
