/*
 * Singleton that tracks which island the player is on and which islands stay passive, meaning
 * their objects remain enabled after the player leaves. SetCurrentIsland handles a switch in this
 * order: it optionally collects loose props, shows the new biome's localized title, and disables
 * the old island unless it is passive. It then enables the new island and gives its fog curve to
 * DayNightCycle. Passive islands are stored as biome indices in PassiveIslands, with a cap of one
 * plus upgrade 38. The load path only sets the current island and its fog, without toggling
 * objects.
 */
using I2.Loc;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class IslandsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake without a duplicate check, so the most recently awakened instance is the
    /// one other code reaches.
    /// </summary>
    public static IslandsManager instance;

    public int currIsleIndex;
    public int maxBiomeIndex;
    public int currIslePassiveIndex1;
    public int currIslePassiveIndex2;

    /// <summary>
    /// Biome indices whose objects stay enabled. SetPassiveIsland checks Contains first, so the
    /// list holds no duplicates.
    /// </summary>
    public List<int> PassiveIslands;

    public IsleParentGenerator currIsleParentGenerator;

    public Animator anim;
    public TextMeshProUGUI islandTittleText;

    private void Awake()
    {
        instance = this;
    }

    public void SetCurrentIsland(IsleParentGenerator _IPG, bool pickupItems = false)
    {
        // Entering the same island again only restores its fog: no title, no toggling.
        if (currIsleParentGenerator == _IPG)
        {
            DayNightCycle.instance.fogDensityBiome = _IPG.biomeInfo.fogDensityBiome;
            return;
        }

        // On the very first call nothing is current yet, so item pickup and the title are skipped,
        // but the new island is still enabled below.
        if (currIsleParentGenerator != null)
        {
            if(pickupItems)
            {
                //Pick Up items in island if has upgrade
                if (UpgradesData.instance.GetUpgrade_Bool(28))
                {
                    // Every active object under the third child of the object pooler is collected
                    // at once.
                    Transform propsPool = SaveDataGarden.instance.objectPoolerTrans.GetChild(2);

                    for (int i = 0; i < propsPool.childCount; i++)
                    {
                        GameObject propGo = propsPool.GetChild(i).gameObject;
                        if (propGo.activeSelf)
                        {
                            ItemPrefab prop = propGo.GetComponent<ItemPrefab>();
                            prop.DirectCollect();
                        }
                    }
                }
            }
            
            string biomeName = _IPG.biomeInfo.biomeName;
            // The "Random/" term is looked up, and the raw biome name is the fallback if no
            // translation exists.
            biomeName = LocalizationManager.GetTranslation_TermIfNull("Random/" + biomeName, biomeName);
            islandTittleText.text = "<wave>" + biomeName + "</wave>";
            // Layer -1 with normalized time 0 restarts the title animation even while it is still
            // playing.
            anim.Play("IslandTittle_Play", -1, 0);
        }

        IsleParentGenerator islandToDisable = currIsleParentGenerator;
        // Passive islands are left enabled when the player walks away.
        if (islandToDisable != null && !IsPassiveIsland(islandToDisable.biomeIndex))
        {
            islandToDisable.ToggleIslandObjects(false);
        }

        currIsleParentGenerator = _IPG;
        currIsleIndex = currIsleParentGenerator.biomeIndex;

        DayNightCycle.instance.fogDensityBiome = currIsleParentGenerator.biomeInfo.fogDensityBiome;

        currIsleParentGenerator.ToggleIslandObjects(true);
    }

    public void ExitCurrentIsland()
    {
        // A flat curve holding 1 at both ends replaces the biome's fog curve while the player is
        // on no island.
        AnimationCurve ac = new AnimationCurve();
        ac.AddKey(0, 1);
        ac.AddKey(1, 1);

        DayNightCycle.instance.fogDensityBiome = ac;
    }

    public bool IsPassiveIsland(int _islandIndex)
    {
        return PassiveIslands.Contains(_islandIndex);
    }

    /// <summary>
    /// No objects are toggled and no title is shown. The index must be valid in SaveDataGarden's
    /// IPG_List.
    /// </summary>
    public void SetCurrentIsland_Load(int _index)
    {
        currIsleIndex = _index;
        currIsleParentGenerator = SaveDataGarden.instance.IPG_List[currIsleIndex].IsleParentGenerator;

        DayNightCycle.instance.fogDensityBiome = currIsleParentGenerator.biomeInfo.fogDensityBiome;
    }


    public void EnableAllIslands()
    {
        for (int i = 0; i < SaveDataGarden.instance.IPG_List.Count; i++)
        {
            SaveDataGarden.instance.IPG_List[i].IsleParentGenerator.ToggleIslandObjects(true);
        }
    }

    /// <summary>
    /// This compares references only and, unlike SetCurrentIsland, disables passive islands too.
    /// </summary>
    public void DisableAllIslandsExceptCurrent()
    {
        for (int i = 0; i < SaveDataGarden.instance.IPG_List.Count; i++)
        {
            if (SaveDataGarden.instance.IPG_List[i].IsleParentGenerator != currIsleParentGenerator)
            {
                SaveDataGarden.instance.IPG_List[i].IsleParentGenerator.ToggleIslandObjects(false);
            }
        }
    }


    #region --------------- PASSIVE ISLAND ---------------

    public void ShowTittle(string _name)
    {
        string biomeName = _name;
        biomeName = LocalizationManager.GetTranslation_TermIfNull("Random/" + biomeName, biomeName);
        islandTittleText.text = "<wave>" + biomeName + "</wave>";
        anim.Play("IslandTittle_Play", -1, 0);
    }

    public bool SetPassiveIsland(int _islandIndex)
    {
        if(!PassiveIslands.Contains(_islandIndex))
        {
            // The cap is 1 plus upgrade 38, so with that upgrade at 2 three islands can be
            // passive.
            if(PassiveIslands.Count < 1 + UpgradesData.instance.GetUpgrade_Int(38))
            {
                PassiveIslands.Add(_islandIndex);
                return true;
            }
            else
            {
                string myStr = LocalizationManager.GetTranslation_TermIfNull("Actions/Maximum allowed Island Cores", "Maximum allowed Island Cores");
                // The red chat line shows the current cap in yellow.
                InventoryManager.instance.AddChatlog(myStr + ": <color=yellow>" + (1 + UpgradesData.instance.GetUpgrade_Int(38)).ToString() + "</color>", Color.red);
                return false;
            }
        }
        else
        {
            string myStr = LocalizationManager.GetTranslation_TermIfNull("Actions/Island is already active!", "Island is already active!");
            InventoryManager.instance.AddChatlog(myStr, Color.red);
            return false;
        }

    }

    /// <summary>
    /// A missing index is ignored.
    /// </summary>
    public void RemovePassiveIsland(int _islandIndex)
    {
        if (PassiveIslands.Contains(_islandIndex))
        {
            PassiveIslands.Remove(_islandIndex);
        }
    }

    #endregion

}
