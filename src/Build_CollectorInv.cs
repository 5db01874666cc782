/*
 * Once the build is placed, it repeatedly sweeps a sphere for loose items and stores them in the
 * linked Build_Chest as item ID to quantity entries. Collected items go back to the pool.
 * TakeOutItems and TakeOutItems_FromScroll later empty the chest by spawning one item prefab per
 * entry and sending it to the player. The build also keeps an isElectrified flag: it is set
 * directly by AddElectricity, and worked out from nearby Build_ElectrifyBuilds and their own
 * radius by the removal and search methods. The build registers itself with the island's vacuums
 * manager when one exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_CollectorInv : MonoBehaviour
{
    /// <summary>
    /// Seconds left before the next sweep; each sweep resets it to timeToCollect.
    /// </summary>
    float _timeToCollect;
    public float timeToCollect = 2f;
    public float radius = 5f;
    public LayerMask itemMask;
    public Transform wobbleTrans;
    public GardenItem gardenItem;
    public Interactable interactable;
    public DoSimpleTween doSimpleTween;
    public ParticleSystem electrifiedParticles;

    public Build_RangeConfig build_RangeConfig;
    public Build_Chest build_Chest;

    public bool isElectrified;


    void Start()
    {
        // Copies the sweep radius into the range config so the displayed range matches the area
        // that is actually searched.
        build_RangeConfig.radius = radius;

        // The first sweep happens 2 seconds after start whatever timeToCollect is set to; later
        // sweeps use timeToCollect.
        _timeToCollect = 2f;
    }

    void Update()
    {
        // Nothing counts down until the build has been placed, so a build still being positioned
        // never collects.
        if(!gardenItem.objectPlaced){
            return;
        }

        _timeToCollect -= Time.deltaTime;

        if(_timeToCollect <= 0f){

           _timeToCollect = timeToCollect;

            // Only colliders on itemMask within radius are found; with radius 5, an item 4.9 units
            // away is taken and one 5.1 units away is left.
            Collider[] items = Physics.OverlapSphere(transform.position, radius, itemMask);
            if(items.Length >= 1){

                for (int j = 0; j < items.Length; j++)
                {
                    ItemPrefab item = items[j].GetComponent<ItemPrefab>();

                    //então, pra ele ser coletado, o prefab NÃO tem que estar seguindo o player
                    if(!item.followPlayer){
                        //ok o item é valido pra ser coletado, aí ve onde coloca ele

                        if(build_Chest.itemsInChest.ContainsKey(item.itemInfo.itemID)){
                            //then put les themas no chest, adds to existing quantity
                            doSimpleTween.Tween();
                            // Adding to an existing entry uses no new slot, so a chest that has
                            // every slot filled still takes items of IDs it already holds.
                            build_Chest.itemsInChest[item.itemInfo.itemID] += item.quantity;
                            item.DiscardToPool();
                            DoWorkingAnim();
                        }else{
                            //then does not have the item on the chest
                            //so it will add a entry, but only if the chest is not yet full, lol
                            if(build_Chest.itemsInChest.Count < build_Chest.maxSlots){
                                //then its not full yet, can put the itenssss

                                doSimpleTween.Tween();
                                build_Chest.AddItemToChest(item.itemInfo.itemID, item.quantity);
                                item.DiscardToPool();
                                DoWorkingAnim();

                            }
                        }
                    }
                }
            }
        }
    }

    void ResetWorkingAnim()
    {
        // Cancels the wobble and restores the rest scale so the build does not stay squashed after
        // it is emptied.
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }

    void DoWorkingAnim()
    {
        // If a wobble is already running it is left alone, so repeated collections do not restart
        // the animation.
        if(LeanTween.isTweening(wobbleTrans.gameObject))
            return;

        // Starts a repeating punch scale whose period is randomised between 0.85 and 1.15 seconds
        // each time it starts.
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(.9f, 1.1f, .9f), 1f * UnityEngine.Random.Range(.85f,1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
    }

    public void TakeOutItems()
    {
        // With an empty chest, only the cancel sound and tween play, and nothing is spawned.
        if(build_Chest.itemsInChest.Count == 0){
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
            return;
        }

        bool hadAnyItem = false;

        // Loops over a copy of the chest so that entries can be removed from the chest during the
        // loop without breaking the enumeration.
        foreach (KeyValuePair<int, int> item in new Dictionary<int, int>(build_Chest.itemsInChest))
        {
            ItemInfo itemInfo = ItemList.instance.itemList[item.Key];
            // The spawned stack uses the quantity returned by RemoveItemFromChest, not the stored
            // value.
            int quant = build_Chest.RemoveItemFromChest(item.Key, item.Value);
            ItemPrefab itemPrefab = ItemList.instance.SpawnItemPrefab(itemInfo, transform.position, quant).GetComponent<ItemPrefab>();
            itemPrefab.FirstContact(PlayerGarden.instance.transform);
            hadAnyItem = true;
        }

        if(hadAnyItem){
            AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 5f, 15f);
            ResetWorkingAnim();
            UI_ExtraBuildsPanelsManager.instance.Update_Chest();
        }else{
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
        }        
    }

    /// <summary>
    /// Works like TakeOutItems without sounds, animation reset or panel refresh; an empty chest
    /// simply spawns nothing.
    /// </summary>
    public void TakeOutItems_FromScroll()
    {
        foreach (KeyValuePair<int, int> item in new Dictionary<int, int>(build_Chest.itemsInChest))
        {
            ItemInfo itemInfo = ItemList.instance.itemList[item.Key];
            int quant = build_Chest.RemoveItemFromChest(item.Key, item.Value);
            ItemPrefab itemPrefab = ItemList.instance.SpawnItemPrefab(itemInfo, transform.position, quant).GetComponent<ItemPrefab>();
            itemPrefab.FirstContact(PlayerGarden.instance.transform);
        }
    }

    /// <summary>
    /// Drops the whole entry, which frees its slot, and returns the amount it held; a missing ID
    /// throws KeyNotFoundException.
    /// </summary>
    public int RemoveAllItemsFromChest(int _itemID)
    {
        int quant = build_Chest.itemsInChest[_itemID];
        build_Chest.itemsInChest.Remove(_itemID);
        return quant;
    }

    public bool IsItemInCollector(int _itemID)
    {
        return build_Chest.itemsInChest.ContainsKey(_itemID);
    }

    public int GetQuantityFromItem(int _itemID)
    {
        // Throws for an ID that is not in the chest; TryGetQuantityFromItem returns 0 in that case
        // instead.
        return build_Chest.itemsInChest[_itemID];
    }

    public int TryGetQuantityFromItem(int _itemID)
    {
        if(build_Chest.itemsInChest.ContainsKey(_itemID)){
            return build_Chest.itemsInChest[_itemID];
        }else{
            return 0;
        }
    }

    public void UpdateKeyTips()
    {
        // Looks up the localized "Actions/Collect" term, passing "Collect" as the fallback text.
        string walkText = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect" );
        interactable.interactHint2 = walkText;
    }

    public void AddToIPGList()
    {
        IPG_VacuumsManager vacuumsManager = gardenItem.IPG.vacuumsManager;
        // On an island without a vacuums manager, registration is skipped.
        if(vacuumsManager != null){
            vacuumsManager.AddBuildToList(this);
        }
    }

    public void RemoveToIPGList()
    {
        IPG_VacuumsManager vacuumsManager = gardenItem.IPG.vacuumsManager;
        if(vacuumsManager != null){
            vacuumsManager.RemoveBuildToList(this);
        }
    }

    public void AddElectricity()
    {
        // Turns power on without any range check.
        isElectrified = true;
        electrifiedParticles.Play();   
        SteamIntegration.instance.UnlockAchievement("Output required", 85);     
    }

    public void RemoveElectricity()
    {
        StartCoroutine(DoRemoveElectricity());
    }

    IEnumerator DoRemoveElectricity()
    {
        // Waits one frame, so the scan runs in the next frame and not during the call.
        yield return null;
        // The 15-unit sphere only gathers candidates; each electrifier's own radius decides. For
        // example, one 10 units away powers this build with radius 12, but not with radius 8.
        Collider[] builds = Physics.OverlapSphere(transform.position, 15f, LayerMask.GetMask("Build"));
        List<Build_ElectrifyBuilds> deviceEletrificators = new List<Build_ElectrifyBuilds>();

        foreach (Collider item in builds)
        {
            Build_ElectrifyBuilds build = item.GetComponent<Build_ElectrifyBuilds>();
            if(build != null){
                deviceEletrificators.Add(build);
            }
        }

        // If electrifiers are found but none is in range, electricity is turned off.
        isElectrified = false;
        if(deviceEletrificators.Count >= 1){
            for (int i = 0; i < deviceEletrificators.Count; i++)
            {
                if(Vector3.Distance(deviceEletrificators[i].transform.position, transform.position) < deviceEletrificators[i].radius){
                    isElectrified = true;
                    electrifiedParticles.Play();
                    break;//apenas uma vez funciona
                }
            }
            if(!isElectrified){
                electrifiedParticles.Stop();
            }
        }else{
            isElectrified = false;
            electrifiedParticles.Stop();
        }
    }

    /// <summary>
    /// Can only switch electricity on, never off, and checks every electrifier component on each
    /// collider found.
    /// </summary>
    public void FindNearAddicionalElectrifiers()
    {
        Collider[] builds = Physics.OverlapSphere(transform.position, 15f, LayerMask.GetMask("Build"));

        foreach (Collider item in builds)
        {
            Build_ElectrifyBuilds[] build = item.GetComponents<Build_ElectrifyBuilds>();
            for (int i = 0; i < build.Length; i++)
            {
                if(Vector3.Distance(build[i].transform.position, transform.position) < build[i].radius){
                    isElectrified = true;
                    electrifiedParticles.Play();
                    break;//apenas uma vez funciona
                }
            }
        }
    }
}
