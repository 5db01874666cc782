/*
 * Drives a research station. SetItemToCraft starts research on a recipe slot, charges credits and
 * sets a countdown that upgrade 3 shortens. While the countdown runs, Update plays a looping
 * squash tween; at zero it unlocks every recipe in the slot, finishes task 3, resets the station
 * and plays the completion effects. Cancelling refunds the credits, and artifact 6 lets the player
 * shorten the countdown by hand. The active slot and the remaining time are saved per build and
 * restored through SetItemToCraft.
 */
using UnityEngine;
using UnityEngine.Events;

public class Build_Research : MonoBehaviour
{
    public UnityEvent onWorkEvent;
    public UnityEvent onStopWorkEvent;

    public string buildName;
    public Sprite buildIcon;
    [Space()]
    public GardenItemInfo _currItem;
    [Space()]
    public RecipeSlot[] craftRecipesList;
    [HideInInspector]
    public float timeToCraft;
    [HideInInspector]
    public float _timeToCraft;
    /// <summary>
    /// -1 while idle; ResetItem sets it back to this value.
    /// </summary>
    public int currRecipeIndex = -1;

    [Space()]
    public Transform wobbleTrans;
    public AnimationCurve workingCurve;
    public DoSimpleTween doSimpleTween;
    public GameObject accelerateParticles;

    public GardenItem gardenItem;
    public Interactable interactable;
    public GameObject recipeUnlockParticles;

    void Start()
    {
    }

    public void OpenCraftMenu()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        doSimpleTween.Tween();
        ResearchManager.instance.ToggleMenu(true, this);
        CheckAchievements();
    }
    public void CancelCraftingItem()
    {
        if (_currItem == null)
        {
            return;
        }
        
        AudioManager2.instance.PlaySound("Build_Craft_CancelCraft");

        // The refund comes before ResetItem because ReturnItemsToPlayer reads _currItem, which
        // ResetItem clears.
        ReturnItemsToPlayer();

        ResetItem();

        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Research(gardenItem);
    }

    public void SetItemToCraft(int _currRecipeIndex, bool _fromLoading = false)
    {
        //Start timer
        currRecipeIndex = _currRecipeIndex;
        // Only recipe 0 of the slot sets the time and the cost; completion unlocks all of the
        // slot's recipes.
        _currItem = craftRecipesList[currRecipeIndex].recipesInfo[0];
        // Each level of upgrade 3 cuts 15% of the base time. Example: 100 seconds at level 2 gives
        // 100 - 30 = 70.
        timeToCraft = _currItem.secondsToResearch - (_currItem.secondsToResearch * 0.15f * UpgradesData.instance.GetUpgrade_Int(3));
        _timeToCraft = timeToCraft;
        onWorkEvent.Invoke();

        // When loading, the credits were already paid, so the charge and the hint update are
        // skipped.
        if (!_fromLoading)
        {
            //Remove credits from player
            PlayerGarden.instance.RemoveCredits(_currItem.creditsToResearch);

            UpdateKeyTips();
            InteractManager.instance.UpdateKeyTips();
        }
    }

    private void ResetItem()
    {
        _currItem = null;
        currRecipeIndex = -1;
        timeToCraft = 0;
        //Halt tween
        onStopWorkEvent.Invoke();
    }



    void Update()
    {
        if (_currItem == null)
        {
            // Runs on every idle frame, so the wobble stays cancelled and the scale stays at one.
            ResetWorkingAnim();
            return;
        }
        
        DoWorkingAnim();

        _timeToCraft -= Time.deltaTime;

        if (_timeToCraft <= 0)
        {
            _timeToCraft = timeToCraft;

            //Add recipes
            int prevIndex = currRecipeIndex;
            // prevIndex is kept because ResetItem sets currRecipeIndex to -1 before the open menu
            // is refreshed below.
            for (int i = 0; i < craftRecipesList[currRecipeIndex].recipesInfo.Length; i++)
            {
                ResearchManager.instance.AddRecipe(craftRecipesList[currRecipeIndex].recipesInfo[i].buildIndex);
            }

            //Finish task
            TasksManager.instance.FinishTask(3);

            //Sfx
            AudioManager2.instance.PlaySound_Local("Build_FinishCraft", transform.position, 1, 40);
            doSimpleTween.Tween();
            ResetItem();

            //If player is reading craft menus, update it
            if (ResearchManager.instance.buildResearch == this)
            {
                ResearchManager.instance.UpdateMenuWhenBuildFinish(prevIndex);
            }

            string text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/NEW RECIPE UNLOCKED!", "NEW RECIPE UNLOCKED!");
            InventoryManager.instance.AddChatlog(text, Color.yellow);

            UI_ExtraBuildsPanelsManager.instance.ToggleOff_Research(gardenItem);

            AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 5, 15);
            AudioManager2.instance.PlaySound("Build_FinishResearch");

            PlayerGarden.instance.DoCamEffect_TP_FadeOut(new Vector3(0, 0.75f, 0), 10, 0.5f, 2);

            Instantiate(recipeUnlockParticles, PlayerGarden.instance.transform.position, Quaternion.identity);

            CheckAchievements();
        }
    }

    /// <summary>
    /// Unlocks the achievement only when the first recipe of every slot is marked unlocked in
    /// ResearchManager. A single locked slot stops the check.
    /// </summary>
    private void CheckAchievements()
    {
        bool unlockAllRecipes = true;
        for (int i = 0; i < craftRecipesList.Length; i++)
        {
            if (ResearchManager.instance.recipesUnlocked[craftRecipesList[i].recipesInfo[0].buildIndex] == 0)
            {
                unlockAllRecipes = false;
                break;
            }
        }

        if (unlockAllRecipes)
        {
            SteamIntegration.instance.UnlockAchievement("Knowledge", 50);
        }

    }

    void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }

    void DoWorkingAnim()
    {
        // Starting a tween only when none is running keeps the endless ping-pong from restarting
        // every frame. Each start picks a duration of 0.65 seconds scaled by 0.85 to 1.15.
        if (LeanTween.isTweening(wobbleTrans.gameObject)) return;

        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 0.65f * Random.Range(0.85f, 1.15f)).setLoopPingPong().setEase(workingCurve);
    }



    public void ReturnItemsToPlayer()
    {
        if (_currItem == null)
        {
            return;
        }

        PlayerGarden.instance.AddCredits(_currItem.creditsToResearch);
    }
    /// <summary>
    /// Needs artifact 6 to be owned, meaning its tier is not -1. It cuts the countdown by the
    /// artifact's efficiency taken as a percentage of the full time, by at least 0.5 seconds.
    /// Example: 70 seconds at efficiency 5 cuts 3.5; at efficiency 0.5 the 0.35 becomes 0.5.
    /// </summary>
    public void AccelerateCraftByHand()
    {
        if (_currItem == null)
        {
            return;
        }

        if (ArtifactsManager.instance.GetArtifactTier(6) == -1)
        {
            return;
        }

        AudioManager2.instance.PlaySound("Build_AccelerateByHand");

        Instantiate(accelerateParticles, transform.position, accelerateParticles.transform.rotation);

        doSimpleTween.Tween();

        _timeToCraft -= Mathf.Clamp(timeToCraft * (0.01f * ArtifactsManager.instance.GetArtifactEfficiency(6)), 0.5f, 99999);
    }


    /// <summary>
    /// Only the index key is deleted when idle, because LoadData reads the time only when the index
    /// key exists.
    /// </summary>
    public void SaveData()
    {
        if (_currItem != null)
        {
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Research_CurrRecipeIndex", currRecipeIndex);
            gardenItem.es3File.Save<float>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Research_TimeToCraft", _timeToCraft);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Research_CurrRecipeIndex");
        }
    }
    public void LoadData()
    {
        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Research_CurrRecipeIndex"))
        {
            currRecipeIndex = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Research_CurrRecipeIndex");

            // SetItemToCraft resets the countdown to the full time, so the saved remaining time
            // must be loaded after it. A missing time key gives 0, and the research then completes
            // on the next Update.
            SetItemToCraft(currRecipeIndex, true);

            _timeToCraft = gardenItem.es3File.Load<float>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Research_TimeToCraft", 0);
        }
    }
    public void UpdateKeyTips()
    {
        if (_currItem != null)
        {
            UI_ExtraBuildsPanelsManager.instance.ToggleOn_Research(gardenItem, this);
        }     

        string text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Interact", "Interact");
        interactable.interactHint = text;

        // The second hint stays empty unless research is running and artifact 6 is owned, matching
        // the checks in AccelerateCraftByHand.
        if (_currItem == null || ArtifactsManager.instance.GetArtifactTier(6) == -1)
        {
            interactable.interactHint2 = "";
            return;
        }

        string text2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Accelerate craft", "Accelerate craft");
        interactable.interactHint2 = text2;
    }
    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Research(gardenItem);
    }

    /// <summary>
    /// One research slot. recipesInfo[0] sets the cost, the time and the achievement check, and
    /// every entry unlocks on completion.
    /// </summary>
    [System.Serializable]
    public class RecipeSlot
    {
        public int recipeSlotIndex;
        public bool unlockedAtStart;
        public GardenItemInfo[] recipesInfo;
    }
}
