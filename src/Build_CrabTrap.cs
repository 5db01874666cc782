/*
 * Once placed and while canWork is true, the trap waits a random interval from timeToWork, then
 * adds one caught crab and enables the clicker. At maxCapacity it stops and wobbles until it is
 * emptied. Emptying it, by interaction or by clicker, makes one roll: either it releases one crab
 * per catch into the island's creature parent, or it spawns a random number of single items picked
 * by weight from itemsPossibleDrops. The catch count persists through the gardenItem's ES3 file.
 */
using UnityEngine;

public class Build_CrabTrap : MonoBehaviour
{
    [MinMaxSlider(1, 300)]
    public Vector2 timeToWork;

    /// <summary>
    /// Seconds left until the next catch.
    /// </summary>
    public float _timeToWork;
    public GameObject crabGO;

    [MinMaxSlider(0, 30)]
    public Vector2 quantityToSpawn;
    public ItemDrop[] itemsPossibleDrops;

    public Transform wobbleTrans;
    public DoSimpleTween doSimpleTween;
    public int currCrabsCought;
    /// <summary>
    /// Compared against the integer count; the default of 1 makes the trap full after a single
    /// catch.
    /// </summary>
    public float maxCapacity = 1f;

    [Range(0f, 1f)]
    public float probToSpawnCrab = .6f;

    public GardenItem gardenItem;
    public Build_ClickerReceiver clickerReceiver;

    public bool canWork;


    void Start()
    {
        _timeToWork = Random.Range(timeToWork.x, timeToWork.y);
    }

    public void TakeOutItems()
    {
        // An empty trap plays the cancel sound and keeps its state.
        if(currCrabsCought == 0){
            AudioManager2.instance.PlaySound("Cancel");
            return;
        }

        AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1f, 5f);

        // One roll decides the whole emptying; with probToSpawnCrab at 0.6, about 60 percent of
        // emptyings release crabs.
        if(Random.value < probToSpawnCrab){
            //SPAWN CRABS!

            for (int i = 0; i < currCrabsCought; i++)
            {
                GameObject crab = Instantiate(crabGO, transform.position, Quaternion.identity);
                crab.transform.SetParent(gardenItem.IPG.creaturesInIsland);
            }

        }else{
            //SPAWN ITEMS

            int quant = Mathf.RoundToInt(Random.Range(quantityToSpawn.x, quantityToSpawn.y));
            // The number of items does not depend on the catches; for example, a range of 2 to 5
            // gives 2, 3, 4 or 5 items.
            for (int i = 0; i < quant; i++)
            {
                ItemInfo itemInfo = GetItemInfo();
                ItemList.instance.SpawnItemPrefab(itemInfo, transform.position, 1);                
            }
        }

        doSimpleTween.Tween();
        currCrabsCought = 0;
        // Resetting the count and setting canWork restarts the countdown in Update; clicking stays
        // off until the next catch.
        canWork = true;
        clickerReceiver.canClick = false;

        ResetWorkingAnim();
    }

    /// <summary>
    /// Has no empty check. With zero catches, a crab roll spawns nothing, but an item roll still
    /// spawns items.
    /// </summary>
    public void TakeOutItemsFromClicker()
    {
        AudioManager2.instance.PlaySound_Local("Build_SoilMiner_TakeItems", transform.position, 1f, 5f);

        if(Random.value < probToSpawnCrab){
            //SPAWN CRABS!

            for (int i = 0; i < currCrabsCought; i++)
            {
                GameObject crab = Instantiate(crabGO, transform.position, Quaternion.identity);
                crab.transform.SetParent(gardenItem.IPG.creaturesInIsland);
            }

        }else{
            //SPAWN ITEMS

            int quant = Mathf.RoundToInt(Random.Range(quantityToSpawn.x, quantityToSpawn.y));
            for (int i = 0; i < quant; i++)
            {
                ItemInfo itemInfo = GetItemInfo();
                ItemList.instance.SpawnItemPrefab(itemInfo, transform.position, 1);                
            }
        }

        doSimpleTween.Tween();
        currCrabsCought = 0;
        canWork = true;
        clickerReceiver.canClick = false;

        ResetWorkingAnim();
    }


    void Update()
    {
        if(!canWork){
            return;
        }

        if(!gardenItem.objectPlaced){
            return;
        }

        _timeToWork -= Time.deltaTime;

        if(_timeToWork <= 0f){

            // Rerolls the interval for every catch.
            _timeToWork = Random.Range(timeToWork.x, timeToWork.y);

            currCrabsCought++;
            doSimpleTween.Tween();
            clickerReceiver.canClick = true;

            // Once full, Update returns early until the trap is emptied.
            if(currCrabsCought >= maxCapacity){
                //capacity full
                AudioManager2.instance.PlaySound_Local("Build_CapacityFull", transform.position, 1, 25f);
                canWork = false;
                DoWorkingAnim();
            }

        }
    }

    void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }

    void DoWorkingAnim()
    {
        if(LeanTween.isTweening(wobbleTrans.gameObject))
            return;

        LeanTween.scale(wobbleTrans.gameObject, new Vector3(.9f, 1.25f, .9f), 1f * UnityEngine.Random.Range(.85f,1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
    }

    /// <summary>
    /// Turns weights into probabilities that sum to 1; for example, scores 1, 1 and 2 give 0.25,
    /// 0.25 and 0.5.
    /// </summary>
    void Setup()
    {
        float acc = 0;

        for (int i = 0; i < itemsPossibleDrops.Length; i++)
        {
            acc += itemsPossibleDrops[i].score;
        }

        for (int i = 0; i < itemsPossibleDrops.Length; i++)
        {
            itemsPossibleDrops[i].prob = itemsPossibleDrops[i].score/acc;
        }


    }

    //this method returns a item
    ItemInfo GetItemInfo()
    {
        // Recomputes on every pick, so score changes take effect at once.
        Setup();

        int index = 0;
        float decreaseValue = UnityEngine.Random.Range(0f, 1f);

        // Subtracts probabilities until the value drops to zero or below. With probabilities 0.5,
        // 0.3 and 0.2 and a roll of 0.7: 0.2 after the first, -0.1 after the second, index ends at
        // 2, and the step back below selects the second drop.
        while(decreaseValue > 0){
            decreaseValue = decreaseValue - itemsPossibleDrops[index].prob;
            index++;
        }

        index = index-1;

        return itemsPossibleDrops[index].itemInfo;
    }

    public void ReturnItemsToPlayer()
    {

    }

    public void SaveData()
    {
        // The key combines the build name and build ID so that each trap saves to its own entry.
        gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CrabTrap_CurrCrabsCought", currCrabsCought);
    }

    public void LoadData()
    {
        if(gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CrabTrap_CurrCrabsCought") ){
            currCrabsCought = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CrabTrap_CurrCrabsCought");
        }

        // Restores the clicker and the full state that Update would have set, without the capacity
        // sound.
        if(currCrabsCought >= 1){
            clickerReceiver.canClick = true;

            if(currCrabsCought >= maxCapacity){
                //capacity full
                canWork = false;
                DoWorkingAnim();
            }
        }
    }

    /// <summary>
    /// score is a relative weight; prob is derived from it by Setup and hidden from the inspector.
    /// </summary>
    [System.Serializable]
    public class ItemDrop
    {
        public ItemInfo itemInfo;
        [HideInInspector]
        public float prob;
        public float score = 1f;
    }    

}
