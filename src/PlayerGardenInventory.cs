/*
 * Routes the player's build input to the shared BuildingPlacer singleton and keeps per-build
 * counts. Each frame, unless PlayerGarden.instance.inMenu is other than -1, Update first handles
 * the copy-build key: it raycasts ahead, selects the hit part's item and may remember its copy
 * type. It then passes clicks and scroll input to the handler for the placer's current build mode.
 * SetItemToHand puts the placer into PLACE mode with the item's grid size and building part, and
 * both reset methods return it to NONE and restore the hotbar. AddQuantityToBuilts counts builds
 * of scalable-price items and unlocks achievements at total-count thresholds.
 */
using EasyBuildSystem.Features.Runtime.Buildings.Placer;
using Newtonsoft.Json;
using TelviVel.FirstPersonController;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xamin;

public class PlayerGardenInventory : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static PlayerGardenInventory instance;

    public CircleSelector menu;
    public CameraController cameraController;
    public FirstPersonController controller;
    public TextMeshProUGUI quantityItemsText, itemInHandNameText;
    public Image itemInHandTypeImage;
    public GameObject itemInHandTypeGO;
    public Animator quantityItemsAnim;
    public int initialObjectsInHand = 20;
    public Transform gardenSpawnpoint;
    public List<GardenItemInfo> itemsInInv = new List<GardenItemInfo>();
    public GardenItemInfo itemInHand;
    GameObject previewModelGO;
    GameObject previewGO;
    GardenItem previewGardenItem;
    public GameObject quantityCircleGO;
    /// <summary>
    /// distanceToPlace is the base reach; _distanceToPlace is the working reach used by the copy
    /// raycast, copied from it in Awake and possibly replaced by CheckDistanceBuild.
    /// </summary>
    public float distanceToPlace = 1, _distanceToPlace = 1;
    public float gridSize = 0.5f;
    /// <summary>
    /// Indexed by GardenItemInfo.buildIndex, so it must have an entry for every buildIndex of a
    /// scalable-price item.
    /// </summary>
    public int[] buildsNumberBuilt;
    public GameObject removeBuildParticles;
    public LayerMask dectectLayers;
    public List<GardenItem> buildInIsland = new List<GardenItem>();
    //Rotation
    Vector3 finalPos;
    [HideInInspector]
    public Vector3 buildRotationPreview;
    public GameObject block;

    //Mission
    PlayerGardenMissions playerGardenMissions;

    [Header("Copy Build")]
    public int weCopiedBuildType = -1;

    private BuildingPlacer placer;
    public bool canPlaceBuild = false;
    public Build_Chest copyBuild_Chest;

    private void Awake()
    {
        instance = this;
        _distanceToPlace = distanceToPlace;
        playerGardenMissions = GetComponent<PlayerGardenMissions>();

        // Cached once here; Update uses it every frame, so Awake must have run first.
        placer = EasyBuildSystem.Features.Runtime.Bases.Singleton<BuildingPlacer>.Instance;
    }

    void Start()
    {
        // Invoke looks the method up by name, so this string must stay equal to the method's name.
        Invoke("CheckDistanceBuild", 1f);
    }

    public void CheckDistanceBuild()
    {
        // With upgrade 23 the reach becomes 5 times its level, e.g. level 2 gives 10 units;
        // without it the value copied in Awake stays.
        if (UpgradesData.instance.GetUpgrade_Bool(23))
        {
            _distanceToPlace = 5 * UpgradesData.instance.GetUpgrade_Int(23);
        }
    }

    private void GenerateFirstList()
    {
    }

    private void Update()
    {
        if (PlayerGarden.instance.inMenu != -1)
        {
            return;
        }

        if (CharacterInput.instance.GetKeyState_Down("Copy Build"))
        {
            RaycastHit hit;

            // Only colliders on the Build and BuildPart layers within the current reach are
            // considered.
            if (Physics.Raycast(transform.position, transform.forward, out hit, _distanceToPlace, LayerMask.GetMask("Build", "BuildPart")))
            {
                if (hit.collider != null)
                {
                    EasyBuildSystem.Features.Runtime.Buildings.Part.BuildingPart buildingPart = hit.collider.GetComponent<EasyBuildSystem.Features.Runtime.Buildings.Part.BuildingPart>();
                    if (buildingPart != null)
                    {
                        // Selects the hit part's item as if it had been picked from the inventory.
                        InventoryManager.instance.SelectBuildItem(buildingPart.GetGeneralSettings.gardenItemInfo, false);

                        int copyType = buildingPart.GetComponent<GardenItem>().copyBuildType;
                        // A copy type of -1 means the part has nothing to copy; holding "No Snap
                        // Build" copies only the item, not its type.
                        if(copyType != -1 && !CharacterInput.instance.GetKeyState_Pressed("No Snap Build"))
                        {
                            weCopiedBuildType = copyType;
                            if(copyType == 0)
                            {
                                // Type 0 also keeps the source chest component.
                                copyBuild_Chest = buildingPart.GetComponent<Build_Chest>();
                            }
                        }
                    }
                }
            }
        }

        // The checks run one after another against the placer's mode, which decides which input
        // handler runs.
        if (placer.GetBuildMode == BuildingPlacer.BuildMode.PLACE)
        {
            HandlePlacingMode();
        }
        if (placer.GetBuildMode == BuildingPlacer.BuildMode.DESTROY)
        {
            HandleDestroyMode();
        }
        if (placer.GetBuildMode == BuildingPlacer.BuildMode.CHANGEMAT)
        {
            HandleChangeMaterialMode();
        }
        if (placer.GetBuildMode == BuildingPlacer.BuildMode.CHANGECOLOR)
        {
            HandleChangColorMode();
        }
        if (placer.GetBuildMode == BuildingPlacer.BuildMode.REMOVECOLOR)
        {
            HandleRemoveColorMode();
        }
    }


    private void HandlePlacingMode()
    {
        if (CharacterInput.instance.GetKeyState_Down("Click"))
        {
            // A false result means the part was not placed, which plays the cancel sound.
            if (!placer.PlacingBuildingPart())
            {
                AudioManager2.instance.PlaySound("Cancel");
            }
        }

        // Scrolling down rotates with true, scrolling up with false; no scroll leaves the preview
        // as it is.
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            placer.RotatePreview(true);
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            placer.RotatePreview(false);
        }
    }

    private void HandleChangeMaterialMode()
    {
        if (CharacterInput.instance.GetKeyState_Down("Click"))
        {
            placer.ChangeMaterialBuildingPart();
        }
    }

    private void HandleChangColorMode()
    {
        if (CharacterInput.instance.GetKeyState_Down("Click"))
        {
            placer.ChangeColorBuildingPart();
        }
    }

    private void HandleRemoveColorMode()
    {
        if (CharacterInput.instance.GetKeyState_Down("Click"))
        {
            placer.RemoveColorBuildingPart();
        }
    }

    private void HandleDestroyMode()
    {
        if (CharacterInput.instance.GetKeyState_Down("Click"))
        {
            placer.DestroyBuildingPart();
        }
    }

    /// <summary>
    /// Snaps to the nearest multiple of gridSize: with 0.5, 1.3 leaves 0.3 (over 0.25) and becomes
    /// 1.5, 1.2 becomes 1.0, and an exact half rounds down. C# % keeps the sign, so -1.3 becomes
    /// -1.0, and a gridSize of 0 yields NaN.
    /// </summary>
    private float RoundToNearestGrid(float pos)
    {
        float xDiff = pos % gridSize;
        pos -= xDiff;
        if (xDiff > (gridSize / 2))
        {
            pos += gridSize;
        }
        return pos;
    }

    void UpdateItemInHand()
    {
    }

    void PlaceObject(RaycastHit _hit)
    {
    }

    public void AddQuantityToBuilts(GardenItemInfo _gardenItemInfo, int _add)
    {
        //Scalable price only
        if (!_gardenItemInfo.scalablePrice)
        {
            return;
        }

        // Only scalable-price items reach this line, so counts feed their pricing.
        buildsNumberBuilt[_gardenItemInfo.buildIndex] += _add;

        //Achievements
        int totalBuilts = 0;
        // Achievements use the sum over all build types, e.g. 20 of one and 10 of another give 30,
        // which passes only the 25 threshold.
        for (int i = 0; i < buildsNumberBuilt.Length; i++)
        {
            totalBuilts += buildsNumberBuilt[i];
        }
        if(totalBuilts >= 25)
        {
            SteamIntegration.instance.UnlockAchievement("Novice builder", 56);
        }

        if (totalBuilts >= 75)
        {
            SteamIntegration.instance.UnlockAchievement("Skilled builder", 57);
        }

        if (totalBuilts >= 150)
        {
            SteamIntegration.instance.UnlockAchievement("Expert builder", 58);
        }

        if (totalBuilts >= 300)
        {
            SteamIntegration.instance.UnlockAchievement("Architect", 59);
        }
    }

    public void RemoveQuantityToBuilts(GardenItemInfo _gardenItemInfo, int _add)
    {
        //Scalable price only
        if (!_gardenItemInfo.scalablePrice)
        {
            return;
        }

        // Mirrors AddQuantityToBuilts but checks no achievements.
        buildsNumberBuilt[_gardenItemInfo.buildIndex] -= _add;
    }

    public void SetItemToHand(GardenItemInfo _itemInfo)
    {
        // Copied to both this and the placer so both use the same snapping step.
        gridSize = _itemInfo.gridSize;
        placer.gridSize = gridSize;
        itemInHand = _itemInfo;

        // The mode switches to PLACE before the part is selected.
        placer.ChangeBuildMode(BuildingPlacer.BuildMode.PLACE, true);
        placer.SelectBuildingPart(_itemInfo.buildingPart);

        InventoryManager.instance.HideBars();
    }


    /// <summary>
    /// Empties the hand, puts the placer back to NONE, restores the hotbar and extra materials and
    /// clears the copy state.
    /// </summary>
    public void ResetItemInHand()
    {
        itemInHand = null;
        previewGardenItem = null;

        placer.ChangeBuildMode(BuildingPlacer.BuildMode.NONE, true);
        InventoryManager.instance.ShowCurrentBar();
        UI_BuildsMaterialsExtraManager.instance.ResetExtraMaterials();

        weCopiedBuildType = -1;
    }

    /// <summary>
    /// Does what ResetItemInHand does, and also spawns removal particles at the preview when one
    /// exists and refreshes the hotbar name.
    /// </summary>
    public void ResetItemInHandParticles()
    {
        if (placer.GetCurrentPreview != null)
        {
            Instantiate(removeBuildParticles, placer.GetCurrentPreview.transform.position, removeBuildParticles.transform.rotation);
        }

        itemInHand = null;
        previewGardenItem = null;
        placer.ChangeBuildMode(BuildingPlacer.BuildMode.NONE, true);
        InventoryManager.instance.ShowCurrentBar();
        UI_BuildsMaterialsExtraManager.instance.ResetExtraMaterials();
        InventoryManager.instance.UpdateHotbarName();

        weCopiedBuildType = -1;
    }

    public void AddItemsToHand(List<GardenItemInfo> newItemInfos)
    {
        StartCoroutine(AddItemsToHandEnum(newItemInfos));
    }

    IEnumerator AddItemsToHandEnum(List<GardenItemInfo> newItemInfos)
    {
        // Waits half a second, then adds one item per 0.05 s, so three items finish after about
        // 0.65 s.
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < newItemInfos.Count; i++)
        {
            AudioManager2.instance.PlaySound_Pitch("AddItemToHand", 0.05f);
            itemsInInv.Add(newItemInfos[i]);
            quantityItemsText.text = itemsInInv.Count.ToString();
            // The name shown is always the first item in the list, not the newest one.
            itemInHandNameText.text = itemsInInv[0].itemName;
            quantityItemsAnim.Play("CellCounter_Pop", -1, 0);

            // Runs only when the list goes from empty to one item.
            if (itemsInInv.Count == 1)
            {
                UpdateItemInHand();
            }

            CameraShake.instance.Add(.1f, .1f, .1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
            CameraShake.instance.Add(.1f, .1f, .1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            yield return new WaitForSeconds(0.05f);
        }
        // The pitch is reset once, after all items are added.
        AudioManager2.instance.ResetSound_Pitch("AddItemToHand");
    }

    public void ReturnBuildItemsToPlayer()
    {
    }
}
