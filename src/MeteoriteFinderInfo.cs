/*
 * Holds one meteorite option as an asset: a display name and icon, the items and counts it needs,
 * and a UnityEvent to run on activation. The three public methods only pass this asset on to the
 * matching UI_MeteoriteFinderManager handler.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "New MeteoriteFinder Info", menuName = "MeteoriteFinder Info")]
public class MeteoriteFinderInfo : ScriptableObject
{
    public UnityEvent onActivateEvent;
    public string meteoriteName;
    public Sprite meteoriteSpriteIcon;

    [System.Serializable]
    public class ItemMaterial
    {
        public ItemInfo itemInfo;
        public int quantityNeeded = 1;
    }
    public ItemMaterial[] itemMaterialList;


    public void Meteorite_Minerals()
    {
        UI_MeteoriteFinderManager.instance.Meteorite_Minerals(this);
    }

    public void Meteorite_Stars()
    {
        UI_MeteoriteFinderManager.instance.Meteorite_Stars(this);
    }

    public void Meteorite_Drool()
    {
        UI_MeteoriteFinderManager.instance.Meteorite_Drool(this);
    }
}
