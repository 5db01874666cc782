/*
 * Runs a buildable structure's lifecycle. While it is a preview, it picks the green or red preview
 * materials. On placement it takes materials from the inventory, adds credits, plays effects and
 * copies chest contents. It also handles placement on load, dismantling with refunds, saving and
 * loading its transform, outline toggling, and joining the island's wave list. GardenItemColl
 * clears canBePlaced and calls UpdatePreviewState every frame until PlaceItemToWorld destroys that
 * checker and the rotation helper. Save keys join IG_NAME and IG_BUILD_ID, so saving and loading
 * must pass the same name and number. Other components hook into placing, saving, loading and
 * breaking through the UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

public class GardenItem : MonoBehaviour
{
    public int copyBuildType = -1;

    [Header("DEBUG SAVE DATA")]
    public string IG_NAME;
    public int IG_BUILD_ID;

    [HideInInspector] public ES3File es3File;
    public IsleParentGenerator IPG;

    [Space]
    public UnityEvent onPreviewBuildEvent;
    public UnityEvent onPlacedEvent;
    public UnityEvent onSaveGameEvent;
    public UnityEvent onLoadGameEvent;

    public UnityEvent onExitGameEvent;

    public UnityEvent onBreakBuildEvent;

    public bool canBePlaced;

    public GardenItemInfo gardenItemInfo;
    public GardenItemColl gardenItemColl;

    [HideInInspector] public Transform modelGroup;
    public GameObject[] modelMeshesFinal;
    public Renderer[] modelMeshesRenderers;
    public SpriteRenderer[] modelSpriteRendererFinal;
    public Renderer[] modelMeshesPreview;
    public SpriteRenderer[] modelSpriteRendererPreview;
    public Material previewGreen;
    public Material previewColorGreen;
    public Material previewRed;
    public Material previewColorRed;

    public GameObject placeParticles;

    //GETCOMPONENT
    public DoSimpleTween doSimpleTween;
    public Interactable interactable;
    public RotateStructureIfBuilding rotateStructureIfBuilding;
    [HideInInspector] public MissionCanvas missionCanvas;


    public bool objectPlaced;
    bool canToggleOff;
    bool isDismantle;

    LODGroup lODGroup;
    private void Start()
    {
        lODGroup = GetComponent<LODGroup>();
        // GetComponent returns null when there is no LODGroup, so the object must carry one before
        // the render-distance setting is applied.
        lODGroup.size = PauseUI.instance.save_renderDist;
    }

    public void UpdatePreviewState()
    {
        if (canBePlaced)
        {
            ChangeMat(previewGreen, previewColorGreen);
        }
        else
        {
            ChangeMat(previewRed, previewColorRed);
        }
    }

    private void ChangeMat(Material _mat, Material _color)
    {
    }

    private void ChangeFinalMat()
    {
    }

    public void PlaceItemToWorld(IsleParentGenerator _IPG)
    {
        IPG = _IPG;
        MusicManager.instance.AddVolume(1, 0.5f);
        doSimpleTween.Tween();
        objectPlaced = true;
        // Materials are taken before PasteBuild, so chest items pasted afterwards come from what
        // is left in the inventory.
        UseResources();
        // Destroying the checker stops the per-frame placement tests that would otherwise keep
        // overwriting canBePlaced.
        Destroy(gardenItemColl);

        //Destroy rotate
        Destroy(rotateStructureIfBuilding);

        PlayerGardenInventory.instance.AddQuantityToBuilts(gardenItemInfo, 1);
        onPlacedEvent.Invoke();

        AudioManager2.instance.PlaySound_Local("PlaceObject", transform.position, 1f, 15);
        AudioManager2.instance.PlaySound_Local(gardenItemInfo.soundWhenPlaced, transform.position, 1f, 15);

        PlayerGarden.instance.AddCredits(gardenItemInfo.creditsWhenBuild);

        CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        CameraShake.instance.Add(0.2f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);

        PasteBuild();

        if (interactable != null)
            interactable.canInteract = true;

        // Placing the structure whose build index is 0 finishes a task through TasksManager.
        if (gardenItemInfo.buildIndex == 0)
            TasksManager.instance.FinishTask(1, -1, 1);
    }

    public void PasteBuild()
    {
        // A value of -1 means nothing was copied. Only type 0, a chest, is pasted.
        if (PlayerGardenInventory.instance.weCopiedBuildType == -1)
            return;

        //  Chest
        if (PlayerGardenInventory.instance.weCopiedBuildType == 0)
            PasteBuild_Collector();
    }

    void PasteBuild_Collector()
    {
        // Each copied entry moves at most one unit, whatever its copied quantity, and only if the
        // inventory holds one. For example, a copy of {5: 20, 9: 3} with two of item 5 and none of
        // item 9 puts one of item 5 into this chest.
        foreach (var itemInBuildCopy in PlayerGardenInventory.instance.copyBuild_Chest.itemsInChest)
        {
            if (InventoryManager.instance.itemsInInv[itemInBuildCopy.Key] >= 1)
            {
                ItemInfo item = ItemList.instance.itemList[itemInBuildCopy.Key];
                InventoryManager.instance.RemoveItemFromInv_NoUpdate(item, 1);
                GetComponent<Build_Chest>().itemsInChest.Add(itemInBuildCopy.Key, 1);
            }
        }
    }

    //LOAD
    public void PlaceItemToWorld_Load()
    {
        // The load path takes no resources and gives no credits, sounds or shake. It only restores
        // the placed state and the build count.
        objectPlaced = true;
        ChangeFinalMat();
        Destroy(gardenItemColl);
        //Destroy rotate
        Destroy(transform.GetChild(0).GetComponent<RotateStructureIfBuilding>());

        PlayerGardenInventory.instance.AddQuantityToBuilts(gardenItemInfo, 1);

        onPlacedEvent.Invoke();

        if (interactable != null)
            interactable.canInteract = true;
    }

    public void UseResources()
    {
        for (int i = 0; i < gardenItemInfo.itemMaterialList.Length; i++)
        {
            // QuantityNeeded turns the base amount into the real cost. DismantleStructure uses the
            // same call to work out its refund.
            int quantityNeeded = InventoryManager.instance.QuantityNeeded(gardenItemInfo, gardenItemInfo.itemMaterialList[i].quantityNeeded);

            InventoryManager.instance.RemoveItemFromInv_NoUpdate(gardenItemInfo.itemMaterialList[i].itemInfo, quantityNeeded);
        }
    }

    public bool EnoughResources()
    {
        // Counts the materials the inventory covers. The result is true only when that count
        // equals the list length, so an empty material list gives true.
        int howManyTimesItHasEnough = 0;
        for (int i = 0; i < gardenItemInfo.itemMaterialList.Length; i++)
        {
            int quantityInInv = InventoryManager.instance.QuantityInInv(gardenItemInfo.itemMaterialList[i].itemInfo.itemID);
            int quantityNeeded = InventoryManager.instance.QuantityNeeded(gardenItemInfo, gardenItemInfo.itemMaterialList[i].quantityNeeded);
            if (quantityInInv >= quantityNeeded)
                howManyTimesItHasEnough++;
        }

        if (howManyTimesItHasEnough != gardenItemInfo.itemMaterialList.Length)
            return false;
        else
            return true;
    }

    //FAST
    public void DismantleStructure()
    {
        // Takes the structure out of the built count before refunding the base materials and any
        // customizer material, then plays effects and destroys the object.
        PlayerGardenInventory.instance.RemoveQuantityToBuilts(gardenItemInfo, 1);

        for (int i = 0; i < gardenItemInfo.itemMaterialList.Length; i++)
        {
            GardenItemInfo.ItemMaterial itemMaterial = gardenItemInfo.itemMaterialList[i];

            int quantityNeeded = InventoryManager.instance.QuantityNeeded(gardenItemInfo, itemMaterial.quantityNeeded);

            InventoryManager.instance.AddItemToInv(itemMaterial.itemInfo, quantityNeeded, true);
        }

        //Check build customizer has upgrade
        BuildCustomizer buildCustomizer = GetComponent<BuildCustomizer>();
        // A materialIndex of 0 adds no extra refund. Any other index refunds the full item list of
        // that BuildsMaterialInfo.
        if (buildCustomizer != null && buildCustomizer.materialIndex != 0)
        {
            BuildsMaterialInfo buildsMaterialInfo = BuildsMaterialManager.instance.materialsList[buildCustomizer.materialIndex];
            for (int i = 0; i < buildsMaterialInfo.itemMaterialList.Length; i++)
            {
                InventoryManager.instance.AddItemToInv(buildsMaterialInfo.itemMaterialList[i].itemInfo, buildsMaterialInfo.itemMaterialList[i].quantityNeeded, true);
            }
        }

        Instantiate(placeParticles, transform.position, placeParticles.transform.rotation);
        CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

        onBreakBuildEvent.Invoke();

        AudioManager2.instance.PlaySound_Local("Build_DismantleStructure", transform.position, 3f, 10);
        AudioManager2.instance.PlaySound_Local(gardenItemInfo.soundWhenPlaced, transform.position, 3f, 10);

        InteractManager.instance.ResetPropNameInfo();

        // Destroy runs last, so the event and sound calls above still see a live object.
        Destroy(gameObject);
    }

    /// <summary>
    /// Gives the same refunds as DismantleStructure but passes false to AddItemToInv and skips the
    /// particles, shake, sounds and prop-hint reset.
    /// </summary>
    public void FastDismantleStructure()
    {
        PlayerGardenInventory.instance.RemoveQuantityToBuilts(gardenItemInfo, 1);

        for (int i = 0; i < gardenItemInfo.itemMaterialList.Length; i++)
        {
            GardenItemInfo.ItemMaterial itemMaterial = gardenItemInfo.itemMaterialList[i];

            int quantityNeeded = InventoryManager.instance.QuantityNeeded(gardenItemInfo, itemMaterial.quantityNeeded);

            InventoryManager.instance.AddItemToInv(itemMaterial.itemInfo, quantityNeeded, false);
        }

        //Check build customizer has upgrade
        BuildCustomizer buildCustomizer = GetComponent<BuildCustomizer>();
        if (buildCustomizer != null && buildCustomizer.materialIndex != 0)
        {
            BuildsMaterialInfo buildsMaterialInfo = BuildsMaterialManager.instance.materialsList[buildCustomizer.materialIndex];
            for (int i = 0; i < buildsMaterialInfo.itemMaterialList.Length; i++)
            {
                InventoryManager.instance.AddItemToInv(buildsMaterialInfo.itemMaterialList[i].itemInfo, buildsMaterialInfo.itemMaterialList[i].quantityNeeded, false);
            }
        }

        onBreakBuildEvent.Invoke();

        Destroy(gameObject);
    }

    public void DelayDismantleStructure()
    {
        // isDismantle is never reset, so repeated calls within the 0.05 s delay refund only once.
        // Invoke looks the method up by its string name, so renaming DismantleStructure breaks
        // this call.
        if (isDismantle)
            return;

        isDismantle = true;
        Invoke("DismantleStructure", 0.05f);
    }

    public void SaveData(ES3File _es3File, string IG_Name, int _buildNumber)
    {
        es3File = _es3File;
        IG_NAME = IG_Name;
        IG_BUILD_ID = _buildNumber;

        // Keys join the name, the number and a suffix. For example, "Isle" with build 3 gives
        // "Isle3build_Index".
        es3File.Save(IG_NAME + IG_BUILD_ID.ToString() + "build_Index", gardenItemInfo.buildIndex);
        es3File.Save(IG_NAME + IG_BUILD_ID.ToString() + "build_Pos", transform.position);
        es3File.Save(IG_NAME + IG_BUILD_ID.ToString() + "build_Rot", transform.rotation);

        onSaveGameEvent.Invoke();
    }

    public void LoadData(ES3File _es3File, IsleParentGenerator _IPG, string IG_Name, int _buildNumber)
    {
        IPG = _IPG;
        es3File = _es3File;
        IG_NAME = IG_Name;
        IG_BUILD_ID = _buildNumber;

        // The load event fires before the box colliders are switched on again.
        onLoadGameEvent.Invoke();

        BoxCollider[] boxColliders = GetComponents<BoxCollider>();
        for (int i = 0; i < boxColliders.Length; i++)
        {
            boxColliders[i].enabled = true;
        }
    }


    public void ToggleOutline(bool _state)
    {
        // Unity cannot start a coroutine on an inactive object, so the call is skipped then.
        if (gameObject.activeInHierarchy && gameObject.activeSelf)
            StartCoroutine(DoToggleOutline(_state));
    }

    private System.Collections.IEnumerator DoToggleOutline(bool _state)
    {
        // Waits one frame before changing the outline scale.
        yield return null;
        if (_state)
        {
            for (int i = 0; i < modelMeshesRenderers.Length; i++)
            {
                // Reading Renderer.material creates a per-renderer material instance. An outline
                // scale of 1.05 shows the outline and 0 hides it.
                modelMeshesRenderers[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 1.05f);
            }
        }
        else
        {
            for (int i = 0; i < modelMeshesRenderers.Length; i++)
            {
                modelMeshesRenderers[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0);
            }
        }
    }

    public void AddToWaterWaveList()
    {
        // IPG is set by PlaceItemToWorld or LoadData and must carry a WaveMotion component.
        IPG.GetComponent<WaveMotion>().objectsToWave.Add(transform);
    }

    public void RemoveToWaterWaveList()
    {
        IPG.GetComponent<WaveMotion>().objectsToWave.Remove(transform);
    }



    public void AddLetterToList(int _letterIndex)
    {
        BottlesManager.instance.AddLetterToSpawnNext(_letterIndex);
    }

    #region ACH
    /// <summary>
    /// Each ACH_ method asks SteamIntegration to unlock one fixed achievement by name and numeric
    /// ID.
    /// </summary>
    public void ACH_Automation()
    {

        SteamIntegration.instance.UnlockAchievement("Automation", 31);

    }

    public void ACH_BigBrother()
    {

        SteamIntegration.instance.UnlockAchievement("Big brother", 32);
    }

    public void ACH_MoreContent()
    {

        SteamIntegration.instance.UnlockAchievement("More content!", 61);
    }

    public void ACH_Amplify()
    {
        SteamIntegration.instance.UnlockAchievement("Open the mind", 60);
    }
    #endregion
}
