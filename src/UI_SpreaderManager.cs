/*
 * Singleton menu for a spreader machine. Opening it stores the Build_Spreader and rebuilds one
 * UI_SpreaderSeed per seed type held in the inventory. It then shows either the seed list or a
 * no-seeds message, frees the cursor, stops camera rotation and hides the in-machine seed entries.
 * Closing only hides menuGO.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using TelviVel.FirstPersonController;

public class UI_SpreaderManager : MonoBehaviour
{
    public static UI_SpreaderManager instance;

    public TextMeshProUGUI craftTittleText;

    public Image craftIconImage;

    public GameObject seedsGroupGO;
    public GameObject noSeedsTextGO;

    public ItemInfo[] possibleSeedsInfo;

    public Transform seedsParent;
    public UI_SpreaderSeed spreaderSeedPrefab;

    public UI_SpreaderSeedInMachine[] seedsInMachineArray;

    public List<UI_SpreaderSeed> invSeedsList = new List<UI_SpreaderSeed>();

    Build_Spreader build_Spreader;

    public GameObject menuGO;

    void Awake()
    {
        // The last instance to wake becomes the shared instance that UI_SpreaderSeed calls.
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void ToggleMenu(bool _state, Build_Spreader _build_Spreader = null)
    {
        menuGO.SetActive(_state);

        if (_state == true)
        {
            InventoryManager.instance.HideBars();

            build_Spreader = _build_Spreader;

            // Rebuilds the seed entries in invSeedsList on each open.
            GetSeedsFromInv();

            if(invSeedsList.Count >= 1)
            {
                seedsGroupGO.SetActive(true);
                noSeedsTextGO.SetActive(false);
            }
            else
            {
                seedsGroupGO.SetActive(false);
                noSeedsTextGO.SetActive(true);
            }


            InteractManager.instance.ToggleInteractGroup(false);

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            FirstPersonController.instance.enableCameraRotation = false;

            // Sets inMenu to 2 and clears the held item while the menu is open.
            PlayerGarden.instance.inMenu = 2;
            PlayerGardenInventory.instance.ResetItemInHand();

            for (int i = 0; i < seedsInMachineArray.Length; i++)
            {
                seedsInMachineArray[i].gameObject.SetActive(false);
            }
        }
    }

    public void AddSeedToMachine(ItemInfo _itemInfo)
    {
        
    }

    void GetSeedsFromInv()
    {
        // Destroy is deferred to the end of the frame, but the list is emptied at once, so the new
        // entries start from an empty list.
        foreach (UI_SpreaderSeed oldSeed in invSeedsList)
        {
            Destroy(oldSeed.gameObject);
        }
        invSeedsList.Clear();

        for (int i = 0; i < possibleSeedsInfo.Length; i++)
        {
            // itemsInInv is indexed by itemID. Any count of 1 or more adds exactly one entry,
            // whatever the quantity.
            if(InventoryManager.instance.itemsInInv[possibleSeedsInfo[i].itemID] >= 1)
            {
                UI_SpreaderSeed seed = Instantiate(spreaderSeedPrefab, seedsParent);
                seed.SetupInfo(possibleSeedsInfo[i]);
                invSeedsList.Add(seed);
            }
        }
    }
}
