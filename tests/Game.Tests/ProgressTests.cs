/*
 * Drives the garden-island game through progress that the player pays for or builds. Each test
 * starts a new game in slot 1 with NewGame.Start and clicks two option buttons off. Builds are
 * placed with Place, which drops a build's prefab onto the island ground, registers it with the
 * island and returns one of its components. The tests set credits, inventory counts and upgrade
 * arrays directly beforehand, so the amounts asserted can be worked out from them. One test uses
 * NewGame.SaveQuitAndLoad to check what survives a reload.
 */
using System.Linq;
using Start;
using TelviVel.FirstPersonController;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProgressTests
    {
        /// <summary>
        /// The joined engine error log, used as a failure message so a failing check shows any
        /// logged errors.
        /// </summary>
        static string Errors => string.Join("\n", Engine.errors);

        static void Begin()
        {
            NewGame.Start();
            Host.Click("HoldClickOff");
            Host.Click("ChillOff");
        }

        static void Stock()
        {
            // Gives 20 of each item from ID 239 through 258, twenty IDs in all, so the market and
            // trade post below have stock.
            for (int i = 239; i < 259; i++) InventoryManager.instance.itemsInInv[i] = 20;
        }

        static T Place<T>(string build, int part = 0) where T : Component
        {
            // Finds the build whose identifier matches, then casts a ray from 50 above the fifth
            // block of the chosen island part straight down, up to 100, on the Solid layer. The
            // prefab is placed where the ray hits; part 0 is the first, unlocked part.
            var isle = IslandsManager.instance.currIsleParentGenerator;
            var info = Builds.Parts.First(p => p.GetGeneralSettings.Identifier == build).GetGeneralSettings.gardenItemInfo;
            Physics.Raycast(isle.isleGenerators[part].blocks[4].position + Vector3.up * 50, Vector3.down, out RaycastHit hit, 100, LayerMask.GetMask("Solid"));
            var go = Object.Instantiate(info.prefabToPlace, hit.point, Quaternion.identity);
            // The build is parented under buildsInIsland before PlaceItemToWorld registers it with
            // the island. Half a second then lets it start before the component is returned.
            go.transform.SetParent(isle.buildsInIsland);
            go.GetComponent<GardenItem>().PlaceItemToWorld(isle);
            Host.Run(0.5f);
            return go.GetComponent<T>();
        }

        [Fact]
        public void ShopsSellBarterCallMeteoritesAndBuyAndToggleAnUpgrade()
        {
            Begin();
            Stock();
            // The market sells one stocked item, ID 239 or above, starting from 0 credits. The
            // sale yields 10 credits per item and lowers the inventory by the sale quantity.
            var market = Place<Build_Market>("Market");
            Host.Run(1f);
            market.interactable.Interact();
            var button = Object.FindObjectsOfType<UI_MarketTradeButton>().First(b => b.itemInfo.itemID >= 239);
            int quantity = market.currentTradesList[button.listIndex].itemSellQuantity, owned = InventoryManager.instance.itemsInInv[button.itemInfo.itemID];
            PlayerGarden.instance.credits = 0;
            Host.Click(button.gameObject);
            Assert.True(PlayerGarden.instance.credits == 10 * quantity, Errors);
            Assert.Equal(owned - quantity, InventoryManager.instance.itemsInInv[button.itemInfo.itemID]);

            // The reroll price is 15% of the current trades' total sell value, times
            // resetPriceVariation, rounded. For example, trades worth 200 in total with a
            // variation of 1 cost 30.
            int price = Mathf.RoundToInt(market.currentTradesList.Sum(t => t.itemSell.creditsWhenSell * t.itemSellQuantity) * 0.15f * market.resetPriceVariation);
            PlayerGarden.instance.credits = 1000;
            Host.Click("MarketReroll");
            Assert.Equal(1000 - price, PlayerGarden.instance.credits);
            Host.Click("MarketClose");

            var post = Place<Build_TradePost>("TradePost");
            post.interactable.Interact();
            // Picks a barter the inventory can afford. Giving lowers itemGive by its quantity, and
            // receiving raises itemReceive by its own quantity.
            var barter = Object.FindObjectsOfType<UI_TradeButton>().First(b => InventoryManager.instance.itemsInInv[b.itemInfo1.itemID] >= post.currentTradesList[b.listIndex].itemGiveQuantity);
            var deal = post.currentTradesList[barter.listIndex];
            int give = InventoryManager.instance.itemsInInv[deal.itemGive.itemID], receive = InventoryManager.instance.itemsInInv[deal.itemReceive.itemID];
            Host.Click(barter.gameObject);
            Assert.True(InventoryManager.instance.itemsInInv[deal.itemGive.itemID] == give - deal.itemGiveQuantity, Errors);
            Assert.Equal(receive + deal.itemReceiveQuantity, InventoryManager.instance.itemsInInv[deal.itemReceive.itemID]);
            // The old list reference is kept so the reroll can be seen to replace it, and some of
            // the 1000 credits must be spent.
            var trades = post.currentTradesList;
            PlayerGarden.instance.credits = 1000;
            Host.Click("TradePostReroll");
            Assert.True(trades != post.currentTradesList && PlayerGarden.instance.credits < 1000, Errors);
            Host.Click("TradePostClose");

            // With 3 each of items 250 and 251, using the finder leaves 0 and 1. Up to 30
            // half-second steps, 15 s in all, then wait for a StarFromTheSky; the run sits in the
            // loop's step part, after each check.
            InventoryManager.instance.itemsInInv[250] = InventoryManager.instance.itemsInInv[251] = 3;
            Place<Build_MeteoriteFinder>("MeteoriteFinder").GetComponent<Interactable>().Interact();
            Host.Run(0.1f);
            Host.Click(Object.FindObjectOfType<UI_MeteoriteFinder>().gameObject);
            Assert.Equal(new[] { 0, 1 }, new[] { InventoryManager.instance.itemsInInv[250], InventoryManager.instance.itemsInInv[251] });
            bool fell = false;
            for (int step = 0; step < 30 && !fell; step++, Host.Run(0.5f)) fell = Object.FindObjectsOfType<StarFromTheSky>().Length > 0;
            Assert.True(fell, Errors);

            // With skill 44 unlocked, the shop's buy takes 100 of 1000 credits, raises that
            // skill's tier to 1 and sets the current monolith's maxPoints to 180. The toggle then
            // sets it to 200 and shows the slot's blocked overlay.
            var monolith = IslandsManager.instance.currIsleParentGenerator.currExpansionMonolith.biomeExpansion;
            UpgradesData.instance.skillsUnlocked[44] = true;
            Place<Build_CreditShop>("CreditShop").GetComponent<Interactable>().Interact();
            Host.Run(0.1f);
            PlayerGarden.instance.credits = 1000;
            Host.Click("CreditShopBuy");
            Assert.True(PlayerGarden.instance.credits == 900, Errors);
            Assert.Equal(1, UpgradesData.instance.skillsTiers[44]);
            Assert.Equal(180, monolith.maxPoints);
            Host.Click("CreditShopToggle");
            Assert.Equal(200, monolith.maxPoints);
            Assert.True(UI_CreditShopManager.instance.shopSlotsParent.GetComponentsInChildren<UI_ShopSlot>().Single(s => s.upgradeInfo?.upgradeIndex == 44).blockedGO.activeSelf);
        }

        [Fact]
        public void CreditsExpandTheIslandAndItemsBuyTheNextBiome()
        {
            Begin();
            var island = IslandsManager.instance.currIsleParentGenerator;
            var monolith = island.currExpansionMonolith;
            // Two paid expansions, 2 s each, cost 500 of the 1000 credits together, reach
            // expansion level 2 and unlock part 2.
            PlayerGarden.instance.credits = 1000;
            monolith.biomeExpansion.interactable.Interact();
            Host.Run(2f);
            monolith.biomeExpansion.interactable.Interact();
            Host.Run(2f);
            Assert.True(island.expansionLevel == 2, Errors);
            Assert.True(island.isleGenerators[2].unlocked);
            Assert.Equal(500, PlayerGarden.instance.credits);

            // Standing at the monolith, each next-biome part is given 5 of its required item and
            // used. 10 s later the next biome exists with four parts, and credits have risen by
            // 400 to 900.
            PlayerGarden.instance.transform.position = monolith.transform.position + Vector3.up;
            foreach (var part in monolith.biomeNextBuy.buyNextBiomeParts)
            {
                InventoryManager.instance.itemsInInv[part.itemRequiredInfo.itemID] = 5;
                part.interactable.Interact();
            }
            Host.Run(10f);
            Assert.True(island.nextBiomeBought, Errors);
            Assert.Equal(1, IslandsManager.instance.maxBiomeIndex);
            Assert.True(island.IPG_nextBiome.isleGenerators.Count == 4, Errors);
            Assert.Equal(500 + 4 * 100, PlayerGarden.instance.credits);

            var bundle = Object.FindObjectOfType<Prop_Bundle>();
            // Five hits break the bundle, seen by == null, and leave skill 44 unlocked at tier 1.
            for (int hit = 0; hit < 5; hit++) bundle.interactable.Interact();
            Host.Run(0.5f);
            Assert.True(bundle == null && UpgradesData.instance.skillsUnlocked[44], Errors);
            Assert.Equal(1, UpgradesData.instance.skillsTiers[44]);

            // An island core makes island 0 passive and enables its rotating part. After
            // teleporting to the next biome the first island's builds stay active, and a core
            // placed there does not make island 1 passive.
            var core = Place<Build_IslandCore>("IslandCore");
            core.interactable.Interact();
            Assert.True(IslandsManager.instance.IsPassiveIsland(0), Errors);
            Assert.True(core.rotatePart.enabled);
            island.IPG_nextBiome.TeleportToThisBiome();
            Host.Run(2f);
            Assert.True(IslandsManager.instance.currIsleIndex == 1 && island.buildsInIsland.gameObject.activeSelf, Errors);
            Place<Build_IslandCore>("IslandCore").interactable.Interact();
            Assert.False(IslandsManager.instance.IsPassiveIsland(1));
        }

        [Fact]
        public void ProgressIsKeptBySavingAndLoading()
        {
            Begin();
            var monolith = IslandsManager.instance.currIsleParentGenerator.currExpansionMonolith;
            // Spends exactly 100 credits and gives 2 items to the first next-biome part before
            // saving; after the reload that part has 3 left.
            PlayerGarden.instance.credits = 100;
            monolith.biomeExpansion.interactable.Interact();
            var part = monolith.biomeNextBuy.buyNextBiomeParts[0];
            PlayerGarden.instance.transform.position = part.transform.position;
            InventoryManager.instance.itemsInInv[part.itemRequiredInfo.itemID] = 2;
            part.interactable.Interact();
            Place<Build_IslandCore>("IslandCore").interactable.Interact();
            Place<Build_TeleportPlatform>("TeleportPlatform").teleporterName = "Home";
            Host.Run(3f);
            // After the reload, the old monolith reference reads as destroyed, so the new one is
            // fetched from the reloaded island.
            NewGame.SaveQuitAndLoad();

            Assert.True(monolith == null);
            monolith = IslandsManager.instance.currIsleParentGenerator.currExpansionMonolith;
            Assert.True(monolith.biomeExpansion.currCreditsSpent == 100, Errors);
            Assert.Equal(3, monolith.biomeNextBuy.currQuantityLeft[0]);
            Assert.True(IslandsManager.instance.IsPassiveIsland(0) && Object.FindObjectOfType<Build_IslandCore>().rotatePart.enabled);
            Assert.Equal("Home", TeleportPlatformManager.instance.build_TeleportPlatforms.Single().teleporterName);
        }

        [Fact]
        public void PlatformsAreListedRenamedAndTeleportRingsAndPadsLaunchAndZonesSwitch()
        {
            Begin();
            var player = FirstPersonController.instance;
            // Places one platform on part 0 and one on part 1. The first is renamed through the
            // input field, and the button found shows the other platform's name; clicking it puts
            // the player within 3 units of that platform in 2 s.
            var home = Place<Build_TeleportPlatform>("TeleportPlatform");
            var far = Place<Build_TeleportPlatform>("TeleportPlatform", 1);
            home.gardenItem.interactable.Interact();
            TeleportPlatformManager.instance.currTeleportInputField.Submit("Home");
            Assert.Equal("Home", home.teleporterName);
            var button = Object.FindObjectOfType<UI_TeleporterTeleportButton>();
            Assert.Equal(far.teleporterName, button.teleporterNameText.text);
            Host.Click(button.gameObject);
            Host.Run(2f);
            Assert.True(Vector3.Distance(player.transform.position, far.transform.position) < 3, Errors);

            // Standing on the long jump for 0.5 s sets the player's longJump to its jumpMult.
            var jump = Place<Build_LongJump>("LongJump");
            player.Teleport(jump.transform.position + Vector3.up * 0.5f);
            Host.Run(0.5f);
            Assert.Equal(jump.jumpMult, player.longJump);

            // High up at y 60, setting the ring skill's tier makes exactly one ring appear.
            // Teleporting into it removes the ring and lifts the player more than half a unit
            // within 0.3 s.
            player.Teleport(new Vector3(0, 60, 0));
            UpgradesData.instance.skillsTiers[(int)UpgradesData.UpgradeType.PlayerCanSpawnRings] = 1;
            Host.Run(0.2f);
            player.Teleport(PlayerGarden.instance.skillRings.Single().transform.position);
            float y = player.transform.position.y;
            Host.Run(0.3f);
            Assert.True(Object.FindObjectOfType<RingInSky>() == null && player.transform.position.y > y + 0.5f, Errors);

            // The travel station, held with half its price, counts down; held again with the rest, it travels.
            Interactable travel = Object.FindObjectsOfType<global::Shop>().Single(s => s.purchaseTittle == "Travel").GetComponent<Interactable>();
            // Credits are emptied first, so only the added tens count. The price left then goes
            // from 10 to 0, and 2 s later zone 1 is active instead of zone 0.
            PlayerGarden.instance.RemoveCredits(PlayerGarden.instance.credits);
            foreach (int price in new[] { 10, 0 })
            {
                PlayerGarden.instance.AddCredits(10);
                travel.Interact();
                Host.Run(5f);
                travel.InteractUp();
                Assert.Equal(price, travel.GetComponent<global::Shop>().price);
            }
            Host.Run(2f);
            Assert.True(ZoneManager.instance.zones[1].zoneParent.activeSelf && !ZoneManager.instance.zones[0].zoneParent.activeSelf);
            // Stepping on the toggle pad launches the player upward, sets its first block state to
            // 1 and adds one to statsArray[8].
            var pad = Object.FindObjectOfType<ToggleButton>();
            player.Teleport(pad.transform.position);
            Host.Run(0.3f);
            Assert.True(player.transform.position.y > pad.transform.position.y + 0.5f, Errors);
            Assert.Equal(1, pad.ToggleBlockStateList[0].state);
            Assert.Equal(1, GameStats.instance.statsArray[8]);

            // A dash over the pad ends, which lets the player move again.
            UpgradesData.instance.skillsTiers[35] = 1;
            // The player starts 2.5 units behind the pad and 0.2 above it, with skill 35 at tier
            // 1; the dash over the pad takes statsArray[8] to 2.
            player.Teleport(pad.transform.position + new Vector3(0, 0.2f, -2.5f));
            Host.Run(1f);
            Host.Tap(KeyCode.LeftShift);
            Host.Run(0.6f);
            Assert.True(GameStats.instance.statsArray[8] == 2 && !player.isDashing, Errors);
        }
    }
}
