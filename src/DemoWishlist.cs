/*
 * Shows a one-time wishlist prompt once island time passes the threshold. LoadData runs 3 seconds
 * after Start: it shifts the threshold by the time already played, and destroys the object if
 * saved data shows the prompt was already given. Update waits 5 seconds and until no menu is open,
 * then opens the prompt, frees the cursor, stops camera rotation, sets inMenu to 5 and saves the
 * shown flag. Both close paths restore the cursor, camera, bars and inMenu -1, and the thanks path
 * also gives one cake item.
 */
using UnityEngine;

public class DemoWishlist : MonoBehaviour
{
    /// <summary>
    /// 45*60 is 2700 seconds of island time, measured from when LoadData runs.
    /// </summary>
    public float timeToAlertPlayer = 45*60;
    bool oneTimeAskWishlist;
    bool waitToCheck;
    public GameObject wishlistGO;
    public GameObject wishlistGroupGO;
    public GameObject wishlistThanksGO;
    public ItemInfo cakeInfo;
    private void Start()
    {
        waitToCheck = true;
        // This 5 second wait ends after LoadData's 3 second call, so the threshold is already
        // shifted when Update first compares it.
        Invoke("WaitToCheck", 5f);
        Invoke("LoadData", 3f);
     }

    void WaitToCheck()
    {
        waitToCheck=false;
    }


    private void Update()
    {
        if (oneTimeAskWishlist)
            return;


        if (waitToCheck)
            return;


        if(GameStats.instance.timeInIsland>=timeToAlertPlayer)
        {

            // -1 means no menu is open. With any other value the check repeats next frame, so
            // another menu is not interrupted.
            if (PlayerGarden.instance.inMenu != -1)
            {
                return;
            }
            oneTimeAskWishlist = true;
            wishlistGO.SetActive(true);
            wishlistGroupGO.SetActive(true);
            InventoryManager.instance.HideBars();
            InteractManager.instance.ToggleInteractGroup(false);

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
            PlayerGarden.instance.inMenu = 5;
            PlayerGardenInventory.instance.ResetItemInHand();


            // Saving at once stores the shown flag, so LoadData destroys this object in later
            // sessions.
            SaveData();

        }

    }




    public void DisableWishlistGroup()
    {
        wishlistThanksGO.SetActive(false);
        wishlistGroupGO.SetActive(false);
        wishlistGO.SetActive(false);

        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);


        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
    }
    /// <summary>
    /// Swaps the main prompt for the thanks panel. Closing that panel through
    /// DisableWishlistsThanks then grants the cake.
    /// </summary>
    public void DoWishlistGame()
    {
        wishlistThanksGO.SetActive(true);
        wishlistGroupGO.SetActive(false);
    }
    public void DisableWishlistsThanks()
    {
        InventoryManager.instance.AddItemToInv(cakeInfo,1,true);
        wishlistThanksGO.SetActive(false);
        wishlistGroupGO.SetActive(false);
        wishlistGO.SetActive(false);

        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);


        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
    }
    public void LoadData()
    {
        // Example: with 600 seconds already played, the prompt appears once timeInIsland reaches
        // 3300.
        timeToAlertPlayer += GameStats.instance.timeInIsland;
        ES3File es3File = SaveDataGarden.instance.es3File;
        oneTimeAskWishlist = es3File.Load<bool>("DemoWishlist.oneTimeAskWishlistGame", false);
        if (oneTimeAskWishlist)
        {
            Destroy(gameObject);
        }
     }
    public void SaveData()
    {
        ES3File es3File = SaveDataGarden.instance.es3File;
        es3File.Save<bool>("DemoWishlist.oneTimeAskWishlistGame", oneTimeAskWishlist);
        es3File.Sync();
    }
}
