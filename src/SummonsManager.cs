/*
 * Limits and tracks summoned creatures. While the count is below the cap, TrySummon uses up one
 * summon item, spawns its creature at the player's garden position and reports the count in the
 * chat log. RemoveSummonToList drops a summon and reports again. SaveData stores each summon's
 * creature index and lets each summon write its own data into the same ES3File; LoadData spawns
 * them back from that list.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class SummonsManager : MonoBehaviour
{
    public static SummonsManager instance;

    /// <summary>
    /// Base cap; MaxPossibleSummons adds upgrade 43's level, e.g. 5 + 2 = 7.
    /// </summary>
    public int maxSummons = 5;

    public List<SummonInfo> summonsInWorld = new List<SummonInfo>();

    void Awake()
    {
        instance = this;
    }

    void AddSummonToList(SummonInfo summonInfo)
    {
        if (summonsInWorld.Count < maxSummons)
        {
            summonsInWorld.Add(summonInfo);
        }
    }

    public void RemoveSummonToList(SummonInfo _summonToDelete)
    {
        summonsInWorld.Remove(_summonToDelete);

        // Chatlog
        string summonTxt = LocalizationManager.GetTranslation_TermIfNull("Actions/Summon", "Summon");
        InventoryManager.instance.AddChatlog(summonTxt + ": [" + summonsInWorld.Count + "/" + MaxPossibleSummons() + "]", Color.grey);
    }

    int MaxPossibleSummons()
    {
        return maxSummons + UpgradesData.instance.GetUpgrade_Int(43);
    }

    /// <summary>
    /// At the cap the item stays in the inventory, and only a message and the cancel sound play.
    /// </summary>
    public void TrySummon(ItemInfo _itemInfo)
    {
        // Cant summon: Is more than the maximum allowey
        if (summonsInWorld.Count >= MaxPossibleSummons())
        {
            // Chatlog
            string maxSummonsTxt = LocalizationManager.GetTranslation_TermIfNull("Actions/Maximum allowed summons", "Maximum allowed summons");
            InventoryManager.instance.AddChatlog(maxSummonsTxt + ": <color=yellow>" + MaxPossibleSummons() + "</color>", Color.red);

            AudioManager2.instance.PlaySound("Cancel");
        }
        else
        // Can summon
        {
            // Remove used item from inv
            InventoryManager.instance.RemoveItemFromInv(_itemInfo, 1, false);

            // Spawn summon
            SummonInfo _newSummon = Instantiate(_itemInfo.summonGO, PlayerGarden.instance.transform.position, Quaternion.identity).GetComponent<SummonInfo>();
            // Taken from the count before the add, so the first summon gets 0.
            _newSummon.summonNumberIndex = summonsInWorld.Count;
            AudioManager2.instance.PlaySound(_itemInfo.summonSFX);
            
            // Add item to law
            summonsInWorld.Add(_newSummon);

            // Chatlog
            string summonTxt = LocalizationManager.GetTranslation_TermIfNull("Actions/Summon", "Summon");
            InventoryManager.instance.AddChatlog(summonTxt + ": [" + summonsInWorld.Count + "/" + MaxPossibleSummons() + "]", Color.grey);
        }
    }

    public void SaveData(ES3File es3File)
    {
        int[] summonsInWorldQuantity = new int[summonsInWorld.Count];

        // Add to list
        for (int i = 0; i < summonsInWorld.Count; i++)
        {
            CreatureProperties creatureProperties = summonsInWorld[i].GetComponent<CreatureProperties>();
            summonsInWorldQuantity[i] = creatureProperties.creatureIndex;
            // Each creature gets the file before its SaveData call, so its data lands in the same
            // file saved below.
            creatureProperties.es3File = es3File;
            summonsInWorld[i].SaveData();
        }

        // Save list
        es3File.Save("SummonsManager.summonsInWorldQuantity", summonsInWorldQuantity);
    }

    public void LoadData(ES3File es3File)
    {
        // A missing key gives an empty array, so nothing is spawned.
        int[] summonsInWorldQuantity = es3File.Load<int[]>("SummonsManager.summonsInWorldQuantity", new int[0]);

        for (int i = 0; i < summonsInWorldQuantity.Length; i++)
        {
            // Spawned by creature index at the player's position; the file is assigned before
            // onLoadGameEvent so load handlers can read from it.
            CreatureProperties newCreature = GameManagerGarden.instance.SpawnCreatureInWorld(summonsInWorldQuantity[i], null, PlayerGarden.instance.transform.position);
            newCreature.es3File = es3File;

            newCreature.GetComponent<SummonInfo>().onLoadGameEvent.Invoke();
        }
    }
}
