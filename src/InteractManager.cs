/*
 * Each frame a raycast from this object's transform picks the Interactable in front of it, moving
 * the outline to the new target and sending InteractUp to the old one if it was still held. With
 * no tool in hand, input goes to Logic_MouseClickMode or Logic_ClickNormal depending on the saved
 * click mode; tools 4, 5 and 6 run their own click actions on the target instead. Both click paths
 * share the auto-click timer, its cooldown and the combo window, which Update decays at the end of
 * the frame. The remaining methods drive the prop name, health bars, type icons and key tips.
 * SetupChangeHandTool and ResetHandTool swap the ray range and layer mask, restoring the defaults
 * Start cached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using EasyBuildSystem.Features.Runtime.Bases;
using EasyBuildSystem.Features.Runtime.Buildings.Placer;
using EasyBuildSystem.Features.Runtime.Buildings.Manager;
using EasyBuildSystem.Features.Runtime.Buildings.Part;

public class InteractManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts reach this component through the static field; a second
    /// instance would replace the first.
    /// </summary>
    public static InteractManager instance;

    public float distanceToSee;
    /// <summary>
    /// Copy of the inspector distance taken in Start; tools overwrite distanceToSee and
    /// ResetHandTool restores it from here.
    /// </summary>
    float _distanceToSee;
    public LayerMask interactableLayer;
    /// <summary>
    /// Overwritten in Start with interactableLayer, so any inspector value here is replaced by the
    /// starting mask that ResetHandTool returns to.
    /// </summary>
    public LayerMask interactableLayer_Normal;
    public LayerMask interactableLayer_BuilderGlasses;
    public LayerMask interactableLayer_IslandBlocks;

    RaycastHit whatIHit;
    public Interactable interactable;
    /// <summary>
    /// True after any Interact or Interact2 call and false after a key-up; if the target changes or
    /// is lost while true, the old target still gets InteractUp.
    /// </summary>
    bool wasPressingInteract;

    public Image crosshairFG;
    public GameObject interactMark;
    public TextMeshProUGUI interactText;
    public GameObject textGO;
    public GameObject interactGroupGO;
    public ProgressBarPro propHealthBar;
    public ProgressBarPro propHealthBar2;
    public TextMeshProUGUI propNameText;
    public TextMeshProUGUI propHealthText;
    /// <summary>
    /// Incremented on each interaction that arrives while timeToClickCombo is still above 0; every
    /// interaction reopens that window at 0.5 seconds.
    /// </summary>
    public float clicksCombo;
    public float timeToLoseClickCombo;
    public float timeToClickCombo;
    /// <summary>
    /// Held time toward the next auto-click. timeToDoClickMax starts at 0, so the first held frame
    /// fires at once, after which GetAutoClickCooldown supplies the interval.
    /// </summary>
    float _timeToDoClick;
    float timeToDoClickMax;

    [Space]
    public KeyTip keyTipPrefab;
    public Transform keyTipsParent;
    public Sprite nullSprite;
    Dictionary<KeyCode, Sprite> keyValueDictionary = new Dictionary<KeyCode, Sprite>();
    [System.Serializable]
    public class KeyInfo
    {
        public string keyInteractionName;
        public Sprite keyIcon;
    }
    /// <summary>
    /// Searched linearly by GetKeyIconByString, which takes the first entry whose name matches.
    /// </summary>
    public KeyInfo[] keyImageList;

    public int playerHoldingToolIndex = -1;
    //0 = dismantle, 1 = changeMat, 2 = changeColor, 3 = remove Color, 4 = radius, 5 = island block material, 6 = island block rotation.

    public GameObject[] propTypeList;

    bool clickModeOn;

    PauseUI pauseUI;

    private void Awake()
	{
		instance = this;
    }

	void Start()
    {
        pauseUI = PauseUI.instance;
        interactMark.SetActive(false);
        // Hiding the mark also clears the prop name, health bars, key tips and type icons.
        ToggleCrosshairMark(false, "");

        // Both defaults are cached before any tool can change them.
        _distanceToSee = distanceToSee;
        interactableLayer_Normal = interactableLayer;
    }

    void Update()
    {
        // Range and mask are whatever the current tool set, so tools 5 and 6 only hit island
        // blocks.
        if (Physics.Raycast(transform.position, transform.forward, out whatIHit, distanceToSee, interactableLayer))
        {
            // A hit collider without an Interactable yields null here, which releases the old
            // target and leaves interactable null.
            if (interactable != whatIHit.collider.GetComponent<Interactable>())
            {
                if (interactable != null)
                {
                    if(wasPressingInteract)
                    {
                        interactable.InteractUp();
                    }
                    interactable.ToggleOutline(false);
                }
                // Clearing the timer keeps auto-click progress from one target carrying over to
                // the next.
                _timeToDoClick = 0;
                interactable = whatIHit.collider.GetComponent<Interactable>();
                if(interactable != null)
                {
                    interactable.ToggleOutline(true);
                }
            }
        }
        else if (interactable != null)
        {
            if(wasPressingInteract)
            {
                interactable.InteractUp();
            }
            interactable.ToggleOutline(false);
            _timeToDoClick = 0;
            interactable = null;
        }
        else if(propNameText.text != "")
        {
            ResetPropNameInfo();
        }

        // Input is handled only with no menu open, and the held tool picks which branch runs.
        if(PlayerGarden.instance.inMenu == -1 && interactable != null)
        {
            if (playerHoldingToolIndex == -1)
            {
                // A saved mode of 1 routes to the mode where "Click" actions fire without
                // pressing.
                if (PauseUI.instance.save_ClickMode == 1)
                {
                    Logic_MouseClickMode();
                }
                else
                {
                    Logic_ClickNormal();
                }
            }
            else if (playerHoldingToolIndex == 4) //Show Radius of Items
            {
                if (CharacterInput.instance.GetKeyState_Down("Click"))
                {
                    Build_RangeConfig _radius = interactable.GetComponent<Build_RangeConfig>();

                    if(_radius != null)
                    {
                        // The key tips are rebuilt because UpdateKeyTips switches between Show and
                        // Hide by checking radiusBall.
                        _radius.ToggleRadius();
                        UpdateKeyTips();
                    }
                    else
                    {
                        AudioManager2.instance.PlaySound("Cancel");
                    }
                }
            }
            else if (playerHoldingToolIndex == 5) //Island Block Material
            {
                if (CharacterInput.instance.GetKeyState_Down("Click"))
                {
                    ItemInfo _itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
                    if(_itemInfo != null)
                    {
                        // itemsInInv is indexed by itemID; returning here also skips the combo
                        // decay at the end of Update for this frame.
                        if(InventoryManager.instance.itemsInInv[_itemInfo.itemID] <= 0)
                        {
                            AudioManager2.instance.PlaySound("Cancel");
                            return;
                        }

                        bool canChangeMat = false;
                        int id = 0;
                        Block _block = interactable.GetComponent<Block>();
                        // Only a Block from the same biome as the current island generator can
                        // change material.
                        if (_block != null && _block.IsleGeneratorParent.biomeIndex == IslandsManager.instance.currIsleParentGenerator.biomeIndex)
                        {
                            BiomeInfo _biomeInfo = IslandsManager.instance.currIsleParentGenerator.biomeInfo;
                            // For each block type whose blockTypeIndex equals the item's
                            // islandBlockMaterialIndex, the first material differing from the
                            // block's current one is taken. With materials [3, 4], a block at 3
                            // becomes 4 and a block at 4 becomes 3. The break leaves only the
                            // inner loop, so a later matching type can replace id.
                            for (int i = 0; i < _biomeInfo.blockTypes.Length; i++)
                            {
                                if (_itemInfo.islandBlockMaterialIndex == _biomeInfo.blockTypes[i].blockTypeIndex)
                                {
                                    for (int j = 0; j < _biomeInfo.blockTypes[i].blockMaterials.Length; j++)
                                    {
                                        if(_block.blockIndex != _biomeInfo.blockTypes[i].blockMaterials[j])
                                        {
                                            canChangeMat = true;
                                            id = _biomeInfo.blockTypes[i].blockMaterials[j];
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if(canChangeMat)
                        {
                            _block.ChangeBlockMaterial(id);
                            AudioManager2.instance.PlaySound("Item_ChangeIslandBlockMat");
                            DeleteKeyTips();
                            // One unit of the held item is consumed for each successful change.
                            InventoryManager.instance.RemoveItemFromInv(_itemInfo, 1, false);
                        }
                        else
                        {
                            AudioManager2.instance.PlaySound("Cancel");
                        }
                    }
                }
            }
            else if (playerHoldingToolIndex == 6) //Island Block Rotation
            {
                if (CharacterInput.instance.GetKeyState_Down("Click"))
                {
                    ItemInfo _itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
                    if (_itemInfo != null)
                    {
                        if (InventoryManager.instance.itemsInInv[_itemInfo.itemID] <= 0)
                        {
                            AudioManager2.instance.PlaySound("Cancel");
                            return;
                        }

                        Block _block = interactable.GetComponent<Block>();
                        // Same biome rule as for materials; a block whose rotatingBlock flag is
                        // set is refused with the cancel sound.
                        if (_block != null && _block.IsleGeneratorParent.biomeIndex == IslandsManager.instance.currIsleParentGenerator.biomeIndex && !_block.rotatingBlock)
                        {
                            _block.ChangeBlockRotation();
                            AudioManager2.instance.PlaySound("Item_ChangeIslandBlockMat");
                            // One item is consumed per rotation, and the achievement call runs on
                            // every success.
                            InventoryManager.instance.RemoveItemFromInv(_itemInfo, 1, false);

                            SteamIntegration.instance.UnlockAchievement("Terraform", 82);
                        }
                        else
                        {
                            print(3333);
                            AudioManager2.instance.PlaySound("Cancel");
                        }
                    }
                }
            }
        }

        // The combo window only counts down while this upgrade is on. For example, 0.5 seconds
        // with no interaction resets clicksCombo to 0.
        if(UpgradesData.instance.GetUpgrade_Bool(5))
        {
            if(timeToClickCombo > 0)
            {
                timeToClickCombo -= Time.deltaTime;
                if(timeToClickCombo <= 0)
                {
                    clicksCombo = 0;
                    timeToClickCombo = 0;
                }
            }
        }
    }

    /// <summary>
    /// "Click" actions fire while the player is only aiming, once every GetAutoClickCooldown
    /// seconds. Actions on other keys fire on key-down, and releasing one of those keys sends
    /// InteractUp and resets the timer.
    /// </summary>
    void Logic_MouseClickMode()
    {
        if (interactable.keyInteract == "Click")
        {
            _timeToDoClick += Time.deltaTime;
            if (_timeToDoClick >= timeToDoClickMax)
            {
                _timeToDoClick = 0;
                timeToDoClickMax = GetAutoClickCooldown();
                wasPressingInteract = true;
                interactable.Interact();

                if (timeToClickCombo > 0)
                {
                    clicksCombo++;
                }
                timeToClickCombo = 0.5f;
            }
        }
        if (interactable.keyInteract2 == "Click")
        {
            _timeToDoClick += Time.deltaTime;
            if (_timeToDoClick >= timeToDoClickMax)
            {
                _timeToDoClick = 0;
                timeToDoClickMax = GetAutoClickCooldown();
                wasPressingInteract = true;
                interactable.Interact2();

                if (timeToClickCombo > 0)
                {
                    clicksCombo++;
                }
                timeToClickCombo = 0.5f;
            }
        }
        if (CharacterInput.instance.GetKeyState_Down(interactable.keyInteract) && interactable.keyInteract != "Click")
        {
            wasPressingInteract = true;
            interactable.Interact();
            if (timeToClickCombo > 0)
            {
                clicksCombo++;
            }
            timeToClickCombo = 0.5f;
        }
        if (CharacterInput.instance.GetKeyState_Down(interactable.keyInteract2) && interactable.keyInteract2 != "Click")
        {
            wasPressingInteract = true;
            interactable.Interact2();
            if (timeToClickCombo > 0)
            {
                clicksCombo++;
            }
            timeToClickCombo = 0.5f;
        }
        // && binds tighter than ||, so each key-up is tested together with its own not-Click
        // check.
        if (CharacterInput.instance.GetKeyState_Up(interactable.keyInteract) && interactable.keyInteract != "Click" ||
            (CharacterInput.instance.GetKeyState_Up(interactable.keyInteract2) && interactable.keyInteract2 != "Click"))
        {            
            _timeToDoClick = 0;
            wasPressingInteract = false;
            interactable.InteractUp();
        }
    }

    /// <summary>
    /// A non-negative tier for artifact 1 enables hold-to-repeat, but only for interactables
    /// flagged autoClickerWorks or autoClickerWorks2. Key-down below always fires once, whatever
    /// the artifact.
    /// </summary>
    void Logic_ClickNormal()
    {
        if(ArtifactsManager.instance.GetArtifactTier(1) >= 0)
        {
            if (interactable.autoClickerWorks && CharacterInput.instance.GetKeyState_Pressed(interactable.keyInteract))
            {
                _timeToDoClick += Time.deltaTime;
                if (_timeToDoClick >= timeToDoClickMax)
                {
                    _timeToDoClick = 0;
                    timeToDoClickMax = GetAutoClickCooldown();
                    wasPressingInteract = true;
                    interactable.Interact();
                    if (timeToClickCombo > 0)
                    {
                        clicksCombo++;
                    }
                    timeToClickCombo = 0.5f;
                }
            }
            if (interactable.autoClickerWorks2 && CharacterInput.instance.GetKeyState_Pressed(interactable.keyInteract2))
            {
                _timeToDoClick += Time.deltaTime;
                if (_timeToDoClick >= timeToDoClickMax)
                {
                    _timeToDoClick = 0;
                    timeToDoClickMax = GetAutoClickCooldown();
                    wasPressingInteract = true;
                    interactable.Interact2();
                    if (timeToClickCombo > 0)
                    {
                        clicksCombo++;
                    }
                    timeToClickCombo = 0.5f;
                }
            }
        }
        // The press itself counts as an interaction and feeds the combo just like an auto-click.
        if (CharacterInput.instance.GetKeyState_Down(interactable.keyInteract))
        {
            wasPressingInteract = true;
            interactable.Interact();
            if (timeToClickCombo > 0)
            {
                clicksCombo++;
            }
            timeToClickCombo = 0.5f;
        }
        if (CharacterInput.instance.GetKeyState_Down(interactable.keyInteract2))
        {
            wasPressingInteract = true;
            interactable.Interact2();
            if (timeToClickCombo > 0)
            {
                clicksCombo++;
            }
            timeToClickCombo = 0.5f;
        }

        // Releasing either key clears the hold timer, so the next hold waits a full cooldown
        // before repeating.
        if (CharacterInput.instance.GetKeyState_Up(interactable.keyInteract) ||
            CharacterInput.instance.GetKeyState_Up(interactable.keyInteract2))
        {
            _timeToDoClick = 0;
            wasPressingInteract = false;
            interactable.InteractUp();
        }
    }

    /// <summary>
    /// Starts from 0.15 seconds, reduced by the artifact efficiency plus status effect 12. For
    /// example, 0.5 + 0.2 gives 0.15 * 0.3 = 0.045 seconds. The floor of 0.01 is applied before
    /// healthyStateIncreaseMult, so that multiplier can still move the result below it. A negative
    /// sum makes the cooldown longer than 0.15.
    /// </summary>
    float GetAutoClickCooldown()
    {
        float f = 0.15f - (0.15f * (ArtifactsManager.instance.GetArtifactEfficiency(1) + StatusManager.instance.GetEffectState_Float(12)));

        if(f < 0.01f)
        {
            f = 0.01f;
        }

        f *= PlayerGarden.instance.healthyStateIncreaseMult;

        return f;
    }

    /// <summary>
    /// Each combo click is worth 5% per upgrade level; 10 clicks at level 2 gives 10 * 0.05 * 2 =
    /// 1.0.
    /// </summary>
    public float GetClickCombo()
    {
        return clicksCombo * 0.05f * UpgradesData.instance.GetUpgrade_Int(5);
    }

    public void SetCrosshairFill(float _fillAmount)
    {
        // Unity clamps fillAmount to the 0 to 1 range.
        crosshairFG.fillAmount = _fillAmount;
    }
    public void ToggleCrosshairMark(bool _state, string _interactText)
    {
        if (_state == true)
        {
            // While a weapon is the tool item, a show request is ignored and the mark keeps its
            // current state.
            if(InventoryManager.instance.toolItemInfo != null && InventoryManager.instance.toolItemInfo.isWeapon)
            {
                return;
            }

            interactMark.SetActive(true);
            UpdateKeyTips();
        }
        else
        {
            // The hide path also clears the prop name, health bars, key tips and type icons
            // through ResetPropNameInfo.
            interactMark.SetActive(false);
            ResetPropNameInfo();
        }
    }
    public void ToggleInteractGroup(bool _state)
    {
        interactGroupGO.SetActive(_state);
    }

    public void SetPropName(string _name, float _health, float _maxHealth)
    {
        // The name is looked up under "Items/" and falls back to the raw name if no translation
        // exists.
        string _itemName = LocalizationManager.GetTranslation_TermIfNull("Items/" + _name, _name);
        propNameText.text = _itemName;
        // Health shows at least 1, and F0 rounds, so 0.3 of 50 reads "1/50" and 12.6 reads
        // "13/50".
        if (_health < 1)
        {
            _health = 1;
        }
        string _healthString = _health.ToString("F0");
        propHealthText.text = _healthString + "/" + Mathf.RoundToInt(_maxHealth).ToString();
    }
    public void UpdatePropHealthBar(float currHealth, float maxHealth)
    {
        // Both bars get the same values and are made visible; ResetPropNameInfo hides them again.
        propHealthBar.SetValue(currHealth, maxHealth);
        propHealthBar2.SetValue(currHealth, maxHealth);
        propHealthBar.gameObject.SetActive(true);
        propHealthBar2.gameObject.SetActive(true);
    }
    public void ResetPropNameInfo()
    {
        propNameText.text = "";
        propHealthText.text = "";
        interactMark.SetActive(false);
        propHealthBar.gameObject.SetActive(false);
        propHealthBar2.gameObject.SetActive(false);
        DeleteKeyTips();
        ResetPropTypeTip();
    }
    
    public void UpdateKeyTips()
    {
        if(interactable == null)
        {
            return;
        }

        // The checks for 0, 4 and 5 stand alone, but 6 and -1 form one if-else chain. Tools 1 to 3
        // get no tips here. Tool 4 without a range config, or tools 5 and 6 on another biome's
        // block, leave the existing tips as they are.
        if(playerHoldingToolIndex == 0)
        {
            SetKeyTips("Dismantle", "Click", "", "");
        }
        if(playerHoldingToolIndex == 4)
        {
            Build_RangeConfig _build = interactable.GetComponent<Build_RangeConfig>();
            if (_build != null)
            {
                if (_build.radiusBall == null)
                {
                    SetKeyTips("Show radius", "Click", "", "");
                }
                else
                {
                    SetKeyTips("Hide radius", "Click", "", "");
                }
            }
        }
        if(playerHoldingToolIndex == 5)
        {
            Block _block = interactable.GetComponent<Block>();

            if (_block != null && _block.IsleGeneratorParent.biomeIndex == IslandsManager.instance.currIsleParentGenerator.biomeIndex)
            {
                SetKeyTips("Change block material", "Click", "", "");
            }
        }
        if (playerHoldingToolIndex == 6)
        {
            Block _block = interactable.GetComponent<Block>();

            if (_block != null && _block.IsleGeneratorParent.biomeIndex == IslandsManager.instance.currIsleParentGenerator.biomeIndex)
            {
                SetKeyTips("Change block rotation", "Click", "", "");
            }
        }
        else if (playerHoldingToolIndex == -1)
        {
            GardenItem _gardenItem = interactable.GetComponent<GardenItem>();
            if (_gardenItem != null)
            {
                string _copyBuildTx = LocalizationManager.GetTranslation_TermIfNull("Actions/Copy Build", "Copy Build");
                // Garden items get a third tip for copying the build, shown with the
                // "ClickMouseWheel" icon.
                SetKeyTips(interactable.interactHint, interactable.keyInteract, interactable.interactHint2, interactable.keyInteract2, _copyBuildTx, "ClickMouseWheel");
            }
            else
            {
                SetKeyTips(interactable.interactHint, interactable.keyInteract, interactable.interactHint2, interactable.keyInteract2);
            }
        }
    }

    public void SetKeyTips(string _tip1, string _buttonActionName1, string _tip2, string _buttonActionName2, string _tip3 = "", string _buttonActionName3 = "")
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed and the forward
        // loop reaches every old tip. The new tips sit beside the old ones until then.
        for (int i = 0; i < keyTipsParent.childCount; i++)
        {
            Destroy(keyTipsParent.GetChild(i).gameObject);
        }
        // An empty tip string leaves its slot out; an action name missing from keyImageList gives
        // a null icon.
        if(_tip1 != string.Empty)
        {
            KeyTip _k = Instantiate(keyTipPrefab, keyTipsParent);
            _k.SetTipInfo(_tip1, GetKeyIconByString(_buttonActionName1));
        }
        if (_tip2 != string.Empty)
        {
            KeyTip _k = Instantiate(keyTipPrefab, keyTipsParent);
            _k.SetTipInfo(_tip2, GetKeyIconByString(_buttonActionName2));
        }
        if (_tip3 != string.Empty)
        {
            KeyTip _k = Instantiate(keyTipPrefab, keyTipsParent);
            _k.SetTipInfo(_tip3, GetKeyIconByString(_buttonActionName3));
        }
    }

    public void DeleteKeyTips()
    {
        for (int i = 0; i < keyTipsParent.childCount; i++)
        {
            Destroy(keyTipsParent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Returns null when no entry matches.
    /// </summary>
    public Sprite GetKeyIconByString(string _keyName)
    {
        Sprite icon = null;
        for (int i = 0; i < keyImageList.Length; i++)
        {
            if (keyImageList[i].keyInteractionName == _keyName)
            {
                icon = keyImageList[i].keyIcon;
                break;
            }
        }
        return icon;
    }

    /// <summary>
    /// Every value must be a valid index into propTypeList. Icons already shown stay on until
    /// ResetPropTypeTip hides them all.
    /// </summary>
    public void SetPropTypeTip(int[] _typesList)
    {
        for (int i = 0; i < _typesList.Length; i++)
        {
            if(propTypeList[_typesList[i]] != null)
            {
                propTypeList[_typesList[i]].SetActive(true);
            }
        }
    }

    public void ResetPropTypeTip()
    {
        for (int i = 0; i < propTypeList.Length; i++)
        {
            if (propTypeList[i] != null)
            {
                propTypeList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Tools 0 to 3 also switch the BuildingPlacer mode. Every tool from 0 to 6 takes the placement
    /// distance, with 0 to 4 using the builder-glasses mask and 5 and 6 the island-block mask. Any
    /// other index is stored without changing the ray.
    /// </summary>
    public void SetupChangeHandTool(int _toolIndex)
    {
        playerHoldingToolIndex = _toolIndex;
        if (_toolIndex == 0)
        {
            Singleton<BuildingPlacer>.Instance.ChangeBuildMode(BuildingPlacer.BuildMode.DESTROY, true);
            distanceToSee = PlayerGardenInventory.instance._distanceToPlace;
            interactableLayer = interactableLayer_BuilderGlasses;

            DeleteKeyTips();
        }
        else if (_toolIndex == 1)
        {
            Singleton<BuildingPlacer>.Instance.ChangeBuildMode(BuildingPlacer.BuildMode.CHANGEMAT, true);
            distanceToSee = PlayerGardenInventory.instance._distanceToPlace;
            interactableLayer = interactableLayer_BuilderGlasses;
            // The material tool sets colorInUse to 0, and the colour tool below restores it from
            // colorInUseHidden.
            BuildsMaterialManager.instance.colorInUse = 0;

            DeleteKeyTips();
        }
        else if (_toolIndex == 2)
        {
            Singleton<BuildingPlacer>.Instance.ChangeBuildMode(BuildingPlacer.BuildMode.CHANGECOLOR, true);
            distanceToSee = PlayerGardenInventory.instance._distanceToPlace;
            interactableLayer = interactableLayer_BuilderGlasses;
            BuildsMaterialManager.instance.colorInUse = BuildsMaterialManager.instance.colorInUseHidden;

            DeleteKeyTips();
        }
        else if (_toolIndex == 3)
        {
            Singleton<BuildingPlacer>.Instance.ChangeBuildMode(BuildingPlacer.BuildMode.REMOVECOLOR, true);
            distanceToSee = PlayerGardenInventory.instance._distanceToPlace;
            interactableLayer = interactableLayer_BuilderGlasses;

            DeleteKeyTips();
        }
        else if (_toolIndex == 4)
        {
            distanceToSee = PlayerGardenInventory.instance._distanceToPlace;
            interactableLayer = interactableLayer_BuilderGlasses;
            DeleteKeyTips();
        }
        else if (_toolIndex == 5)
        {
            distanceToSee = PlayerGardenInventory.instance._distanceToPlace;
            interactableLayer = interactableLayer_IslandBlocks;
            DeleteKeyTips();
        }
        else if (_toolIndex == 6)
        {
            distanceToSee = PlayerGardenInventory.instance._distanceToPlace;
            interactableLayer = interactableLayer_IslandBlocks;
            DeleteKeyTips();
        }
    }

    /// <summary>
    /// Only tools 0 to 3 changed the placer mode, so only they reset it. Every index restores the
    /// cached distance and mask.
    /// </summary>
    public void ResetHandTool(int _toolIndex)
    {
        if(_toolIndex >= 0 && _toolIndex <= 3)
        {
            // The dismantle, material, colour and remove-colour tools reset the build mode here.
            Singleton<BuildingPlacer>.Instance.ChangeBuildMode(BuildingPlacer.BuildMode.NONE, true);
        }
        playerHoldingToolIndex = -1;
        distanceToSee = _distanceToSee;
        interactableLayer = interactableLayer_Normal;
    }

    public void DismantleStructureFromHammer()
    {
        if(interactable != null)
        {
            // The part is taken from the current target, and the prop UI is cleared because that
            // target is being destroyed.
            BuildingPart _hittingStructure = interactable.GetComponent<BuildingPart>();
            Singleton<BuildingManager>.Instance.DestroyBuildingPart(_hittingStructure);
            ResetPropNameInfo();
        }
    }

    /// <summary>
    /// Turns the outline back on for the current target without casting a new ray.
    /// </summary>
    public void LookInteractAgain()
    {
        if(interactable != null)
        {
            interactable.ToggleOutline(true);
        }
    }
}
