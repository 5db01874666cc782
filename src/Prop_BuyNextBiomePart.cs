/*
 * Runs one part of a multi-part purchase. AddItems takes the smaller of the held count and the
 * part's remaining count from the inventory at once and sends that amount out as orbs.
 * AddItemToBundle takes an orb and its quantity and subtracts it from the shared
 * buyNextBiome.currQuantityLeft at partIndex. When that count reaches zero it pays credits and any
 * reward item, hides this part and refreshes the parent. orbsInWorld holds orbs not yet handed
 * back, and AddItems does nothing while it has any.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Prop_BuyNextBiomePart : MonoBehaviour
{
    List<BuyNextBiomeOrb> orbsInWorld = new List<BuyNextBiomeOrb>();

    /// <summary>
    /// Index into both the parent's currQuantityLeft and the biome's itemsRequiredBuyNextBiome.
    /// </summary>
    public int partIndex;

    public ItemInfo itemRequiredInfo;

    [Space(15)] public Prop_BuyNextBiome buyNextBiome;

    public TextMeshProUGUI itemLeftText;
    public Image itemIcon;
    public BuyNextBiomeOrb bundleOrb;

    public GameObject[] modelMeshesFinal;

    public Animator anim;

    public Interactable interactable;

    /// <summary>
    /// Setup and UpdateText both format the count through ShortScale, so the label looks the same
    /// before and after deposits.
    /// </summary>
    public void Setup(int _index, ItemInfo _itemInfo, int _quantity)
    {
        itemRequiredInfo = _itemInfo;
        partIndex        = _index;
        itemIcon.sprite  = itemRequiredInfo.itemIcon;
        itemLeftText.text = PolyLabs.ShortScale.ParseInt(_quantity, 3, 10000, true);
    }

    public void UpdateText(int _quantity)
    {
        itemLeftText.text = PolyLabs.ShortScale.ParseInt(_quantity, 3, 10000, true);
    }

    public void AddItems()
    {
        if (orbsInWorld.Count >= 1)
        {
            return;
        }

        // The animation restarts from frame 0 on each accepted call, even when the player holds
        // none of the item.
        anim.Play("Build_Work", -1, 0f);

        // The two branches below differ only in the amount taken. With none held, only a cancel
        // sound plays.
        if (InventoryManager.instance.itemsInInv[itemRequiredInfo.itemID] >= 1)
        {
            if (InventoryManager.instance.itemsInInv[itemRequiredInfo.itemID] >= buyNextBiome.currQuantityLeft[partIndex])
            {
                int _removeItems = buyNextBiome.currQuantityLeft[partIndex];
                InventoryManager.instance.RemoveItemFromInv_NoUpdate(itemRequiredInfo, _removeItems);
                InventoryManager.instance.UpdateItemNameQuantity();

                // Up to ten items become one orb each. More than ten become ten equal orbs from
                // SpawnOrbs plus one orb with the remainder. 37 items give ten orbs of 3 and one
                // of 7; 20 give ten of 2 and one of 0.
                if (_removeItems > 10)
                {
                    int divideRemoveItens = _removeItems % 10;
                    StartCoroutine(SpawnOrbs(_removeItems));

                    BuyNextBiomeOrb orb =
                        Instantiate(bundleOrb, PlayerGarden.instance.transform.position, Quaternion.identity);

                    orb.SetupOrb(this, transform.position, divideRemoveItens, itemRequiredInfo.itemIcon);
                    orbsInWorld.Add(orb);
                }
                else
                {
                    for (int i = 0; i < _removeItems; i++)
                    {
                        AudioManager2.instance.PlaySound("Prop_BundleOrbSpawn");

                        BuyNextBiomeOrb orb = Instantiate(bundleOrb, PlayerGarden.instance.transform.position,
                            Quaternion.identity);

                        orb.SetupOrb(this, transform.position, 1, itemRequiredInfo.itemIcon);
                        orbsInWorld.Add(orb);
                    }
                }
            }
            else
            {
                int _removeItems = InventoryManager.instance.itemsInInv[itemRequiredInfo.itemID];
                InventoryManager.instance.RemoveItemFromInv_NoUpdate(itemRequiredInfo, _removeItems);
                InventoryManager.instance.UpdateItemNameQuantity();

                if (_removeItems > 10)
                {
                    int divideRemoveItens = _removeItems % 10;
                    StartCoroutine(SpawnOrbs(_removeItems));

                    BuyNextBiomeOrb orb =
                        Instantiate(bundleOrb, PlayerGarden.instance.transform.position, Quaternion.identity);

                    orb.SetupOrb(this, transform.position, divideRemoveItens, itemRequiredInfo.itemIcon);
                    orbsInWorld.Add(orb);
                }
                else
                {
                    for (int i = 0; i < _removeItems; i++)
                    {
                        AudioManager2.instance.PlaySound("Prop_BundleOrbSpawn");

                        BuyNextBiomeOrb orb = Instantiate(bundleOrb, PlayerGarden.instance.transform.position,
                            Quaternion.identity);

                        orb.SetupOrb(this, transform.position, 1, itemRequiredInfo.itemIcon);
                        orbsInWorld.Add(orb);
                    }
                }
            }
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    /// <summary>
    /// Removes the orb from orbsInWorld and subtracts its quantity. The parent's CheckAllParts runs
    /// after every call, whether or not this part finished.
    /// </summary>
    public void AddItemToBundle(BuyNextBiomeOrb _bundleOrb, int _quantity)
    {
        AudioManager2.instance.PlaySound_Local("Prop_BundleOrbPickup", transform.position, 1f, 5f);

        orbsInWorld.Remove(_bundleOrb);

        buyNextBiome.currQuantityLeft[partIndex] -= _quantity;
        UpdateText(buyNextBiome.currQuantityLeft[partIndex]);

        // +++ Check if buy is Complete +++ 
        if (buyNextBiome.currQuantityLeft[partIndex] <= 0)
        {
            MusicManager.instance.AddVolume(10f, 0.5f);
            // Clamped so an overshoot, such as 2 left and an orb of 3, stores 0 instead of -1.
            buyNextBiome.currQuantityLeft[partIndex] = 0;

            AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 3f, 20f);
            MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);
            AudioManager2.instance.PlaySound_Local("Prop_BuyNextBiome_BreakPart", transform.position, 1f, 5f);

            // Credits are a quarter of the last isle part's cost by integer division: 1000 gives
            // 250, and 3 gives 0.
            int lastPart = buyNextBiome.isleParentGenerator.biomeInfo.islePartsArray.Length - 1;
            int creditsToSpawnFromPart = buyNextBiome.isleParentGenerator.biomeInfo.islePartsArray[lastPart]
                                             .pointsToBuyPart / 4;

            PlayerGarden.instance.spawnCreditsText(transform.position, new Vector3(0f, 0.25f, 0f),
                creditsToSpawnFromPart);
            PlayerGarden.instance.AddCredits(creditsToSpawnFromPart);

            BiomeInfo.ItemRequired _itemRequired =
                buyNextBiome.isleParentGenerator.biomeInfo.itemsRequiredBuyNextBiome[partIndex];

            if (_itemRequired.itemAsReward != null)
            {
                ItemList.instance.SpawnItemPrefab(_itemRequired.itemAsReward, transform.position,
                        _itemRequired.itemAsRewardQuantity)
                    .GetComponent<ItemPrefab>()
                    .FirstContact(PlayerGarden.instance.transform);
            }
            
            SteamIntegration.instance.UnlockAchievement("Bundle breaker", 35);
            // The part is hidden once complete, so it takes no further items. UpdateGems runs
            // after the count is stored as 0.
            gameObject.SetActive(false);
            CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Position,
                CameraShakeAmplitudeCurve.FadeInOut25);
            buyNextBiome.UpdateGems();
        }

        // +++ Check if buyNextBiome is Complete +++
        buyNextBiome.CheckAllParts();
    }

    /// <summary>
    /// Spawns ten orbs 0.1 s apart, each carrying the total divided by 10 with the remainder
    /// dropped. The caller's extra orb carries that remainder.
    /// </summary>
    IEnumerator SpawnOrbs(int _removeItems)
    {
        for (int i = 0; i < 10; i++)
        {
            AudioManager2.instance.PlaySound("Prop_BundleOrbSpawn");

            BuyNextBiomeOrb _orb = Instantiate(bundleOrb, PlayerGarden.instance.transform.position,
                Quaternion.identity);

            _orb.SetupOrb(this, transform.position, _removeItems / 10, itemRequiredInfo.itemIcon);
            orbsInWorld.Add(_orb);

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Sets _OutlineScale on each mesh in modelMeshesFinal: 1.05 shows the outline and 0 hides it.
    /// Renderer.material works on a per-renderer instance, so objects sharing the material are
    /// unaffected.
    /// </summary>
    public void ToggleOutline(bool _state)
    {
        if(_state)
        {
            for(int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 1.05f);
            }

        }
        else
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0f);
            }
        }
    }

    /// <summary>
    /// The hint text is the localized Give Item action followed by the localized item name, looked
    /// up under Items/ and shown in yellow rich text.
    /// </summary>
    public void UpdateKeyTips()
    {
        string text_give = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Give Item", "Give Item");
        string itemTranslated =
            I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + itemRequiredInfo.itemName, itemRequiredInfo.itemName);

        interactable.interactHint = text_give + ": <color=yellow>" + itemTranslated + "</color>";
    }
}
