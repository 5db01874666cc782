/*
 * Holds the global crop-placement instance. Only ResetItemInHand acts: it clears the current crop
 * template and destroys the preview object.
 */
using CartoonFX;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class PlayerPlaceCrop : MonoBehaviour
{
    public static PlayerPlaceCrop instance;
    public float distanceToPlace = 3.5f;
    public CropTemplate cropTemplatePrefab;
    [HideInInspector]
    public CropTemplate currCropTemplate;
    public LayerMask dectectLayers;
    GameObject previewGO;
    int biomeTarget;
    ItemInfo seedInHand;

    private void Awake()
    {
        instance = this;
    }


    void Start()
    {

    }

    void Update()
    {

    }

    void PlaceObject(RaycastHit _hit)
    {
        
    }

    public void SetSeedDelay()
    {

    }

    public void SetSeed(ItemInfo _itemInfo)
    {
       
    }

    public void ResetItemInHand()
    {
        currCropTemplate = null;
        Destroy(previewGO);
    }

}
