/*
 * Offers a randomly generated list of trades whose quantities grow with the biome it stands in,
 * and rerolls the list on a timer. Setup waits 0.1 s, then raycasts down to the Block beneath to
 * read the biome index. It then builds the first trades and sets canWork. Until that succeeds,
 * Update does nothing. UI_TradePostManager opens the menu for this post and is refreshed only when
 * it is showing this post.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Build_TradePost : MonoBehaviour
{
    /// <summary>
    /// Trade count range; the rolled float is rounded, so the default 2 to 4 gives 2, 3 or 4
    /// trades.
    /// </summary>
    [MinMaxSlider(1, 10)]
    public Vector2 numberOfTrades = new Vector2(2, 4);
    /// <summary>
    /// Seconds between automatic rerolls; the default is 4 to 6 minutes.
    /// </summary>
    [MinMaxSlider(180, 600)]
    public Vector2 timeToResetTrades = new Vector2(4 * 60, 6 * 60);
    /// <summary>
    /// Rerolled to 0.85 to 1.15 on every regeneration.
    /// </summary>
    public float resetPriceVariation = 1;

    //Trades
    public DoSimpleTween doSimpleTween;
    public AudioSource sfx_NewTrades;
    /// <summary>
    /// Set from the Block under the post in SetupDelay; it scales all trade quantities.
    /// </summary>
    public int isInBiomeIndex;
    [Space]
    public Trade[] currentTradesList;
    [Serializable]
    public class Trade
    {
        public ItemInfo itemGive;
        public int itemGiveQuantity;
        public ItemInfo itemReceive;
        public int itemReceiveQuantity;
    }

    //Level
    GardenItem gardenItem;
    bool canWork = false;

    void Start()
    {
        gardenItem = GetComponent<GardenItem>();
        // GetNewTrades in SetupDelay overwrites this before canWork turns true.
        _timeToResetTrades = 2;
    }


    void GetNewTrades()
    {
        _timeToResetTrades = UnityEngine.Random.Range(timeToResetTrades.x, timeToResetTrades.y);
        resetPriceVariation = UnityEngine.Random.Range(0.85f, 1.15f);
         
        int newTradesNumber = Mathf.RoundToInt(UnityEngine.Random.Range(numberOfTrades.x, numberOfTrades.y));
        currentTradesList = new Trade[newTradesNumber];

        for (int i = 0; i < newTradesNumber; i++)
        {

            ItemInfo[] newTradeItems = UI_TradePostManager.instance.GetTradeItems(isInBiomeIndex);
            currentTradesList[i] = new Trade();
            currentTradesList[i].itemGive = newTradeItems[0];
            Vector2 giveQuantity = newTradeItems[0].tradeInBiomesQuantity[0].tradeQuantity;
            // Quantity is the rolled base times (index+1) squared times 1.35. With base 8 and
            // biome index 1: 8 × 4 × 1.35 = 43.2, rounded to 43. Only the first
            // tradeInBiomesQuantity entry is read.
            currentTradesList[i].itemGiveQuantity = Mathf.RoundToInt(UnityEngine.Random.Range(giveQuantity.x, giveQuantity.y) * (isInBiomeIndex + 1) * (isInBiomeIndex + 1) * 1.35f);

            //Receive reward
            currentTradesList[i].itemReceive = newTradeItems[1];
            Vector2 receiveQuantity = newTradeItems[1].tradeInBiomesQuantity[0].tradeQuantity;
            // Same scaling with 0.65: a base of 8 at biome index 1 gives 20.8, rounded to 21.
            currentTradesList[i].itemReceiveQuantity = Mathf.RoundToInt(UnityEngine.Random.Range(receiveQuantity.x, receiveQuantity.y) * (isInBiomeIndex + 1) * (isInBiomeIndex + 1) * 0.65f);


        }

        // Refreshes the open menu only when it belongs to this post.
        if(UI_TradePostManager.instance.build_tradePost == this)
        {
            UI_TradePostManager.instance.UpdateMenu();
        }
        
        
    }
    /// <summary>
    /// Timer path: unlike ResetTrades, it also plays the new-trades sound.
    /// </summary>
    void GetTrades()
    {
        GetNewTrades();
        
        sfx_NewTrades.Play();
        doSimpleTween.Tween();
    }


    /// <summary>
    /// Rebuilds the array without the given index; an index outside the array leaves every trade in
    /// place.
    /// </summary>
    public void RemoveTradeFromList(int _index)
    {
        List<Trade> tempList = new List<Trade>();
        for (int i = 0; i < currentTradesList.Length; i++)
        {
            if(i != _index)
            {
                tempList.Add(currentTradesList[i]);
            }
        }
        currentTradesList = tempList.ToArray();
    }

    public float _timeToResetTrades = 0;
    void Update()
    {

        if(gardenItem.objectPlaced == false)
        {
            return;
        }

        if(canWork == false)
        {
            return;
        }

        _timeToResetTrades -= Time.deltaTime;

        // GetNewTrades rerolls the countdown, so this fires once per period.
        if(_timeToResetTrades <= 0)
        {
            //Reset Trades time
            GetTrades();
        }
    }






    public Interactable interactable;
    public void OpenCraftMenu()
    {
        if (gardenItem.objectPlaced == false)
        {
            return;
        }

        //Anim
        doSimpleTween.Tween();



        AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
        UI_TradePostManager.instance.ToggleMenu(true, this);
    }


    public void ResetTrades()
    {



        //Anim Plop
        doSimpleTween.Tween();
        //Reset Trades
        GetNewTrades();

    }


    public void Setup()
    {
        Invoke("SetupDelay", .1f);
    }
    /// <summary>
    /// Casts 1 unit down from 0.5 above the post on the Solid layer. If nothing is hit or the hit
    /// has no Block, no trades are made and the post never works.
    /// </summary>
    void SetupDelay()
    {
        print("WE SET IN BIOME INDEX TRADE POST");
        RaycastHit hit;
        Physics.Raycast(transform.position + new Vector3(0, .5f, 0), Vector3.down, out hit, 1,LayerMask.GetMask("Solid"));
        print(hit.collider);
        if(hit.collider != null)
        {
            Block block = hit.collider.GetComponent<Block>();
            if(block != null)
            {
                isInBiomeIndex = block.IsleGeneratorParent.biomeIndex;
                GetNewTrades();
                canWork = true;
            }
        }
    }


}
