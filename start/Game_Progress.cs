/*
 * Builds the island-progress content: the market, trade post, credit shop, meteorite finder,
 * monolith, teleporters, jump zones and a second biome. SetupProgress makes the prefabs and assets
 * once and keeps them in static fields. The prefabs sit under Content's root, which survives scene
 * loads, so later calls reuse them. Every call then joins the current scene's managers to those
 * prefabs and to menu panels made for them. Small helpers make child objects, interactables, UI
 * prefabs and shop builds. MakeShops has to run before MakeIslandParts, whose bundles look up the
 * upgrades it fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
    // Island progress, market and shops, teleporters: items 230-259.
    public static partial class GameScene
    {
        static bool progressContentMade;
        /// <summary>
        /// Prefabs and assets made once by the Make methods. Each SetupProgress call hands them to
        /// the scene's managers.
        /// </summary>
        static UI_MarketTradeButton marketTradeButton;
        static UI_TradeButton tradeButton;
        static UI_ShopSlot shopSlot;
        static UpgradeInfo[] upgrades;
        static TradePostTradeInfo tradeInfo;
        static UI_MeteoriteFinder meteoriteButton;
        static UI_ItemMaterial itemMaterial;
        static MeteoriteFinderInfo[] meteoriteRains;
        static UI_TeleporterTeleportButton teleportButton;
        static GameObject skyRing;

        /// <summary>
        /// On the first call this makes the shared content, in this order: MakeShops fills the
        /// upgrades that MakeIslandParts reads, MakeSecondBiome adds the Beach before the trade
        /// post reads the islands, and MakeMovers makes the sky ring. On every call it then builds
        /// the scene's menus, zones and stations.
        /// </summary>
        static partial void SetupProgress(List<GameObject> objects, GameObject player)
        {
            // The guard keeps the Beach from being appended again and the builds from being
            // registered again when the scene loads a second time.
            if (!progressContentMade)
            {
                progressContentMade = true;
                MakeShops();
                MakeMonolith();
                MakeSecondBiome();
                MakeIslandParts();
                MakeMovers();
            }
            // On the first call skyRing was just set by MakeMovers; later calls reuse the same
            // prefab.
            player.GetComponent<PlayerGarden>().skillRingGO = skyRing;

            // Each menu manager gets its button prefab, a panel, a list parent for the buttons and
            // its close button.
            var market = objects.Get<UI_MarketManager>();
            market.tradeButtonPrefab = marketTradeButton;
            market.menuGO = PlayerPanel(market, "MarketMenu", false);
            market.tradesParent = TradesParent(market.menuGO.transform);
            UiButton(market.menuGO, "MarketReroll", market.ResetTrades);
            UiButton(market.menuGO, "MarketClose", market.CloseMenu);

            var tradePost = objects.Get<UI_TradePostManager>();
            tradePost.tradeButtonPrefab = tradeButton;
            tradePost.menuGO = PlayerPanel(tradePost, "TradePostMenu", false);
            tradePost.tradesParent = TradesParent(tradePost.menuGO.transform);
            // One BiomeTrades entry per island, all sharing the single tradeInfo. It reads the
            // islands after MakeSecondBiome, so the Beach gets an entry too.
            tradePost.biomeTrades = GameContent.Archipelago.islands.Select(i => new UI_TradePostManager.BiomeTrades { biomeName = i.biomeInfo.biomeName, possibleTrades = tradeInfo }).ToArray();
            var reroll = Under<UI_TradePostReset>(Under<UnityEngine.UI.HorizontalLayoutGroup>(tradePost.menuGO).gameObject);
            (reroll.name, reroll.cardRectTransform) = ("TradePostReroll", (RectTransform)reroll.transform);
            UiButton(tradePost.menuGO, "TradePostClose", tradePost.CloseMenu);

            var finder = objects.Get<UI_MeteoriteFinderManager>();
            (finder.buttonPrefab, finder.itemMaterialPrefab, finder.infoList) = (meteoriteButton, itemMaterial, meteoriteRains);

            var teleports = objects.Get<TeleportPlatformManager>();
            teleports.teleportButtonPrefab = teleportButton;
            teleports.menuGO = PlayerPanel(teleports, "TeleportMenu", false);
            teleports.teleporterParent = TradesParent(teleports.menuGO.transform);
            // The teleporter name field gets its text component. Finishing an edit passes the
            // typed string to SetCustomName.
            teleports.currTeleportInputField = Under<TMPro.TMP_InputField>(teleports.menuGO);
            teleports.currTeleportInputField.textComponent = Under<TMPro.TextMeshProUGUI>(teleports.currTeleportInputField.gameObject);
            teleports.currTeleportInputField.onEndEdit.AddListener(teleports.SetCustomName);
            UiButton(teleports.menuGO, "TeleportClose", teleports.CloseMenu);

            // The scene's first zone keeps its parent but loses its parts. A second zone is built
            // here with its origin at (0,1,0).
            var zones = objects.Get<ZoneManager>();
            zones.zones[0].zoneParts = new PartManager[0];
            var zone = new GameObject("Zone 1");
            zone.transform.position = new Vector3(0, 1, 0);
            var block = ProgressPart<ToggleBlockState>(zone.transform, "ToggleBlock", typeof(BoxCollider));
            // The block has two positions: the zone origin and 3 units above it. With the zone at
            // (0,1,0) these are (0,1,0) and (0,4,0).
            block.blockStates = new[] { new ToggleBlockState.BlockState { canMove = true, finalPos = zone.transform.position }, new ToggleBlockState.BlockState { canMove = true, finalPos = zone.transform.position + Vector3.up * 3 } };
            block.gameObject.layer = LayerMask.NameToLayer("Solid");
            // The jump pad sits 4 units along x from the zone origin. It is a trigger that toggles
            // the block and launches with force 12.
            var pad = ProgressPart<ToggleButton>(zone.transform, "JumpPad", typeof(Animator), typeof(BoxCollider));
            pad.transform.localPosition = new Vector3(4, 0, 0);
            pad.GetComponent<BoxCollider>().isTrigger = true;
            (pad.ToggleBlockStateList, pad.force) = (new[] { block }, 12);
            // The zone list is rebuilt with exactly two entries: the scene's first zone and the
            // one made here. Any further zones the scene had are dropped.
            zones.zones = new[] { zones.zones[0], new ZoneManager.Zone { zoneParent = zone, zoneParts = new PartManager[0] } };
            // Once on the ledge, a one-time pad raises the block again; falling off the zone puts it back.
            var oneTime = ProgressPart<ToggleButtonOneTime>(zone.transform, "JumpPadOnce", typeof(Animator), typeof(BoxCollider), typeof(MeshRenderer));
            oneTime.transform.localPosition = new Vector3(-4, 0, 0);
            (oneTime.GetComponent<BoxCollider>().isTrigger, oneTime.ToggleBlockStateList, oneTime.force, oneTime.meshRenderer) = (true, new[] { block }, 12, oneTime.GetComponent<MeshRenderer>());
            oneTime.meshRenderer.sharedMaterial = new Material((Shader)null);
            // A trigger 30 by 20 by 30 around the zone origin. Leaving it calls ResetState on the
            // block.
            var fall = ProgressPart<ToggleButtonIfFall>(zone.transform, "ZoneFall", typeof(BoxCollider));
            (fall.GetComponent<BoxCollider>().isTrigger, fall.GetComponent<BoxCollider>().size) = (true, new Vector3(30, 20, 30));
            fall.onExitZoneEvent.AddListener(block.ResetState);
            Wiring.WireTree(oneTime.gameObject);
            // Hold-to-buy stations: the checkpoint orb and the wall moves on the island, and travel between the zones.
            var customization = player.AddComponent<PlayerCustomization>();
            customization.skillsList = new int[2];
            // Three one-time stations at 50 each, placed at corners of the first zone. ShopStation
            // sets world positions, so these coordinates are not offsets from the zone.
            ShopStation(zones.zones[0].zoneParent, "Checkpoint Orb", new Vector3(-7, 1, -7), global::Shop.ShopType.Once, 50).onPurchaseEvent.AddListener(customization.Purchase_CheckpointOrb);
            ShopStation(zones.zones[0].zoneParent, "Wall Slide", new Vector3(7, 1, -7), global::Shop.ShopType.Once, 50).onPurchaseEvent.AddListener(customization.Purchase_WallSlide);
            ShopStation(zones.zones[0].zoneParent, "Wall Run", new Vector3(7, 1, 7), global::Shop.ShopType.Once, 50).onPurchaseEvent.AddListener(customization.Purchase_WallRun);
            // Two travel stations. The one in the first zone calls Purchase_Zone_2, and the one at
            // world (0,1,4), four units past the new zone's origin, calls Purchase_Zone_1.
            foreach ((GameObject parent, Vector3 position, UnityEngine.Events.UnityAction travel) in new (GameObject, Vector3, UnityEngine.Events.UnityAction)[] { (zones.zones[0].zoneParent, new Vector3(-7, 1, 7), customization.Purchase_Zone_2), (zone, new Vector3(0, 1, 4), customization.Purchase_Zone_1) })
            {
                global::Shop travelShop = ShopStation(parent, "Travel", position, global::Shop.ShopType.SeveralUses, 20);
                travelShop.onPurchaseEvent.AddListener(travel);
                // Buying and later activating both run the same travel action.
                travelShop.onActivateEvent.AddListener(travel);
            }

            var shop = objects.Get<UI_CreditShopManager>();
            shop.shopSlotPrefab = shopSlot;
            // The credit shop shows one group, "Island", holding every upgrade made in MakeShops,
            // in that array's order.
            shop.upgradeGroups = new[] { new UI_CreditShopManager.UpgradeGroup { upgradeGroupName = "Island", upgradesList = upgrades.Select(u => new UI_CreditShopManager.SkillPerk { perkInfo = u }).ToArray() } };
            // Five points, each an object from Under with two Image calls under it.
            shop.pointsArray = Enumerable.Range(0, 5).Select(i =>
            {
                var point = Under<RectTransform>(shop.gameObject).gameObject;
                Under<UnityEngine.UI.Image>(point);
                Under<UnityEngine.UI.Image>(point);
                return point;
            }).ToArray();
            shop.menuGO = PlayerPanel(shop, "CreditShopMenu", false);
            shop.selectedShopGO = Nested<RectTransform>(shop.menuGO, "SelectedShop", 0).gameObject;
            shop.priceText = Nested<TMPro.TextMeshProUGUI>(shop.selectedShopGO, "priceText", 0);
            // The buy button hangs under the price text of the selected shop.
            UiButton(shop.priceText.gameObject, "CreditShopBuy", shop.BuyUpgrade);
            UiButton(shop.menuGO, "CreditShopToggle", shop.ToggleUpgrade);
            UiButton(shop.menuGO, "CreditShopClose", shop.CloseMenu);
        }

        /// <summary>
        /// Builds a hold-to-buy station with a box, a mesh and its own material. Pressing interact
        /// calls TryBuy(true) and releasing it calls TryBuy(false), so the hold runs between the
        /// two calls.
        /// </summary>
        static global::Shop ShopStation(GameObject zone, string title, Vector3 position, Shop.ShopType type, int price)
        {
            var shop = ProgressPart<global::Shop>(zone.transform, "Shop " + title, typeof(BoxCollider), typeof(MeshRenderer), typeof(Interactable));
            shop.transform.position = position;
            (shop.shopType, shop.price, shop.purchaseTittle, shop.meshRenderer) = (type, price, title, shop.GetComponent<MeshRenderer>());
            shop.meshRenderer.sharedMaterial = new Material((Shader)null);
            var interactable = ProgressInteract(shop.gameObject, () => shop.TryBuy(true));
            (interactable.interactHint, interactable.keyInteract) = ("Hold to buy", "Interact");
            interactable.onInteractUpEvent.AddListener(() => shop.TryBuy(false));
            Wiring.WireTree(shop.gameObject);
            return shop;
        }

        /// <summary>
        /// Makes a named child holding the given component types. Because SetParent keeps local
        /// values, the child starts at its parent's origin. If T is among the types, the component
        /// made with the object is the one returned. ProgressPart&lt;Transform&gt; makes an empty
        /// child.
        /// </summary>
        static T ProgressPart<T>(Component parent, string name, params System.Type[] types) where T : Component
        {
            var go = new GameObject(name, types);
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Gives the object an Interactable and a collider if either is missing, and puts it on the
        /// "Interact" layer. Listeners add up, so calling this twice on one object runs the action
        /// twice per interaction.
        /// </summary>
        static Interactable ProgressInteract(GameObject go, UnityEngine.Events.UnityAction action)
        {
            var interactable = go.GetComponent<Interactable>() ?? go.AddComponent<Interactable>();
            if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
            go.layer = LayerMask.NameToLayer("Interact");
            interactable.onInteractEvent.AddListener(action);
            return interactable;
        }

        /// <summary>
        /// A UI prefab: a RectTransform object under the inactive prefab root, whose tree is passed
        /// to Wiring.WireTree once at creation.
        /// </summary>
        static T UiPrefab<T>(string name) where T : Component
        {
            var prefab = Content.Prefab(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
            Wiring.WireTree(prefab.gameObject);
            return prefab;
        }

        /// <summary>
        /// Callers pass the menu panel's transform. The parent is the VerticalLayoutGroup object
        /// from Under, with two RectTransform objects made under it before it is returned.
        /// </summary>
        static Transform TradesParent(Component menu)
        {
            var parent = Under<UnityEngine.UI.VerticalLayoutGroup>(menu.gameObject).transform;
            Under<RectTransform>(parent.gameObject);
            Under<RectTransform>(parent.gameObject);
            return parent;
        }

        /// <summary>
        /// A free build, since Builds.Make turns a null cost into an empty list, with an
        /// AudioSource and machine T. Interacting calls open with the T component. Unlike
        /// Builds.Make&lt;T&gt;, nothing is filled in by field type or event name, so callers set
        /// fields and events themselves.
        /// </summary>
        static T Shop<T>(string name, UnityEngine.Events.UnityAction<T> open) where T : Component
        {
            GardenItem item = Builds.Make(name, null, typeof(AudioSource), typeof(T));
            var build = item.GetComponent<T>();
            item.interactable.onInteractEvent.AddListener(() => open(build));
            return build;
        }

        /// <summary>
        /// The name also serves as the upgrade's name and description. costList has one price per
        /// entry given; replaceStats starts empty.
        /// </summary>
        static UpgradeInfo Upgrade(int index, string name, params int[] costs)
        {
            var upgrade = ScriptableObject.CreateInstance<UpgradeInfo>();
            upgrade.name = upgrade.upgradeName = upgrade.upgradeDesc = name;
            upgrade.upgradeIndex = index;
            upgrade.costList = costs;
            upgrade.replaceStats = new float[0];
            return upgrade;
        }

        static void MakeShops()
        {
            marketTradeButton = UiPrefab<UI_MarketTradeButton>("MarketTradeButton");
            tradeButton = UiPrefab<UI_TradeButton>("TradeButton");
            shopSlot = UiPrefab<UI_ShopSlot>("ShopSlot");
            // The market buys the produce and the player's wood and stone.
            foreach (int i in Enumerable.Range(239, 20).Append(1).Append(2))
            {
                GameContent.Items[i].canBeDoubledByChest = true;
                GameContent.Items[i].creditsWhenSell = 10;
                GameContent.Items[i].tradeInBiomesQuantity = new[] { new ItemInfo.TradeInBiome { tradeQuantity = new Vector2(4, 8) } };
            }
            tradeInfo = ScriptableObject.CreateInstance<TradePostTradeInfo>();
            // The trade post offers the same items 239 to 258, but not items 1 and 2.
            tradeInfo.itemCanBeTradedList = GameContent.Items.Skip(239).Take(20).ToArray();
            // Every upgrade the game reads by index; a skill's bundle unlocks it.
            string[] names = { "Creature loot", "More drops", "Credit gain", "Fast crafting", "Collection net", "Click combo", "Critical chance", "Critical damage", "Build discount", "Weaker props",
                "Richer props", "Extra XP", "Creature drops", "Butterflies", "Longer effects", "Damage", "Walk speed", "Double craft", "Creature spawns", "Fishing", "Fishing credits", "Bugs",
                "Chlorophyll", "Build range", "Infinite craft", "Craft quantity", "Build in caves", "Cave regrowth", "Island pickup", "Gourmet", "Prop XP", "Sea barrels", "Machine numbers", "Glide",
                "Double jump", "Dash", "Sand miner", "Market credits", "Passive islands", "Rocks", "Shiny creatures", "Paid meals", "Shiny spread", "Summons" };
            // The 44 names take indices 0 to 43 in order, and the named extras fill 44 to 49. That
            // makes 50 upgrades, one per index from 0 to 49. upgrades[0] is Monolith discount at
            // index 44.
            upgrades = new[] { Upgrade(44, "Monolith discount", 100, 200, 300), Upgrade(48, "Market prices", 50, 100), Upgrade(49, "Sky rings", 200) }
                .Concat(names.Select((name, i) => Upgrade(i, name, 100, 200, 300))).Append(Upgrade(45, "Ground stop", 100)).Append(Upgrade(46, "Restful meals", 100, 200)).Append(Upgrade(47, "Star luck", 100, 200, 300)).ToArray();
            upgrades[0].onUpdateSkillEvent.AddListener(upgrades[0].Update_MonolithPrice);
            // Index 23 is "Build range" in the names list. Its skill event calls
            // Update_Build_UpdateBuildRange on the upgrades[0] instance.
            upgrades.First(u => u.upgradeIndex == 23).onUpdateSkillEvent.AddListener(upgrades[0].Update_Build_UpdateBuildRange);

            meteoriteButton = UiPrefab<UI_MeteoriteFinder>("MeteoriteFinderButton");
            itemMaterial = UiPrefab<UI_ItemMaterial>("ItemMaterial");
            // Each rain needs 3 of its first item and 2 of its second, from items 250 to 255. For
            // example, Star rain takes 3 of item 252 and 2 of item 253.
            meteoriteRains = new[] { ("Mineral rain", 250, 251), ("Star rain", 252, 253), ("Drool rain", 254, 255) }.Select(rain =>
            {
                var info = ScriptableObject.CreateInstance<MeteoriteFinderInfo>();
                info.name = info.meteoriteName = rain.Item1;
                info.itemMaterialList = new[] { new MeteoriteFinderInfo.ItemMaterial { itemInfo = GameContent.Items[rain.Item2], quantityNeeded = 3 }, new MeteoriteFinderInfo.ItemMaterial { itemInfo = GameContent.Items[rain.Item3], quantityNeeded = 2 } };
                return info;
            }).ToArray();
            // Each rain's activation calls its own method on its own asset.
            meteoriteRains[0].onActivateEvent.AddListener(meteoriteRains[0].Meteorite_Minerals);
            meteoriteRains[1].onActivateEvent.AddListener(meteoriteRains[1].Meteorite_Stars);
            meteoriteRains[2].onActivateEvent.AddListener(meteoriteRains[2].Meteorite_Drool);
            var finder = Shop<Build_MeteoriteFinder>("MeteoriteFinder", f => f.OpenMenu());
            (finder.gardenItem, finder.doSimpleTween, finder.sfx_BeaconMotor) = (finder.GetComponent<GardenItem>(), finder.GetComponent<DoSimpleTween>(), finder.GetComponent<AudioSource>());
            // The finder gets a "Beacon" child turned by rotateCube and a "Fire" particle child.
            finder.beaconGO = ProgressPart<Transform>(finder, "Beacon").gameObject;
            finder.rotateCube = finder.beaconGO.AddComponent<rotateCube>();
            finder.fireParticles = ProgressPart<ParticleSystem>(finder, "Fire");

            var market = Shop<Build_Market>("Market", m => m.OpenCraftMenu());
            (market.doSimpleTween, market.interactable, market.sfx_NewTrades) = (market.GetComponent<DoSimpleTween>(), market.GetComponent<Interactable>(), market.GetComponent<AudioSource>());
            // Clicker input and the interact-2 click both take items out of the market. The
            // GardenItem events handle saving, loading and returning items when the market is
            // dismantled.
            market.clickerReceiver = market.gameObject.AddComponent<Build_ClickerReceiver>();
            market.clickerReceiver.onClickEvent.AddListener(market.TakeOutItemsFromClicker);
            var marketItem = market.GetComponent<GardenItem>();
            marketItem.interactable.onInteract2Event.AddListener(market.TakeOutItems);
            marketItem.onSaveGameEvent.AddListener(market.SaveData);
            marketItem.onLoadGameEvent.AddListener(market.LoadData);
            marketItem.onBreakBuildEvent.AddListener(market.ReturnItemsToPlayer);
            var post = Shop<Build_TradePost>("TradePost", p => p.OpenCraftMenu());
            (post.doSimpleTween, post.interactable, post.sfx_NewTrades) = (post.GetComponent<DoSimpleTween>(), post.GetComponent<Interactable>(), post.GetComponent<AudioSource>());
            // The trade post sets itself up when placed.
            post.GetComponent<GardenItem>().onPlacedEvent.AddListener(post.Setup);
            var shop = Shop<Build_CreditShop>("CreditShop", c => c.OpenCraftMenu());
            (shop.doSimpleTween, shop.sfx_CanBuy, shop.particles) = (shop.GetComponent<DoSimpleTween>(), shop.GetComponent<AudioSource>(), new ParticleSystem[0]);
            var shopItem = shop.GetComponent<GardenItem>();
            // The credit shop joins the shops list when placed and leaves it when broken. Its
            // particle list starts empty.
            shopItem.onPlacedEvent.AddListener(shop.AddToShopsList);
            shopItem.onLoadGameEvent.AddListener(shop.LoadData);
            shopItem.onBreakBuildEvent.AddListener(shop.RemoveToShopsList);
        }

        static void MakeMonolith()
        {
            // The monolith comes from the island generator. Its expansion and next-biome parts
            // share its manager and its PropConfig.
            Prop_BiomeEspansionManager monolith = GameContent.IsleParent.expansionMonolithGO;
            Prop_BiomeExpansion expansion = monolith.biomeExpansion;
            Prop_BuyNextBiome nextBuy = monolith.biomeNextBuy;
            var config = monolith.GetComponent<PropConfig>();
            config.checkNearPropsLayer = GameContent.NearPropsLayer;
            expansion.biomeEspansionManager = nextBuy.biomeEspansionManager = monolith;
            expansion.propConfig = nextBuy.propConfig = config;
            // Four ring children for the expansion. Interacting with the expansion calls
            // TryExpand.
            expansion.ringsMeshList = Enumerable.Range(0, 4).Select(i => ProgressPart<MeshRenderer>(expansion, "Ring" + i)).ToArray();
            expansion.interactable = ProgressInteract(expansion.gameObject, expansion.TryExpand);
            // The config's save and load events drive both parts. UnityEvent calls listeners in
            // the order they were added.
            config.onSaveGameEvent.AddListener(expansion.SaveData);
            config.onSaveGameEvent.AddListener(nextBuy.SaveData);
            config.onLoadGameEvent.AddListener(expansion.LoadData);
            config.onLoadGameEvent.AddListener(nextBuy.LoadData);
            // The biome teleporters (credits for the next biome, travel back to the previous one) learn their island when the monolith
            // is loaded, so they stand in a group that the load shows; each removes itself where its biome is missing.
            GameObject travel = ProgressPart<Transform>(monolith, "BiomeTravel").gameObject;
            // The travel group starts hidden. The listener that shows it is added after the
            // teleporters' LoadData, so they load before they appear.
            travel.SetActive(false);
            var teleporter = ProgressPart<Prop_BiomeTeleporter>(travel.transform, "BiomeTeleporter", typeof(Animator), typeof(AudioSource));
            teleporter.transform.localPosition = new Vector3(1.5f, 0, -1.5f);
            (teleporter.maxPointsToBuyNextBiome, teleporter.biomeEspansionManager, teleporter.propConfig) = (1000, monolith, config);
            (teleporter.anim, teleporter.sfx_AddPoints) = (teleporter.GetComponent<Animator>(), teleporter.GetComponent<AudioSource>());
            teleporter.interactable = ProgressInteract(teleporter.gameObject, teleporter.TryTeleport);
            var back = ProgressPart<Prop_BiomeTeleporterPrevious>(travel.transform, "BiomeTeleporterPrevious");
            back.transform.localPosition = new Vector3(-1.5f, 0, -1.5f);
            (back.propConfig, back.biomeExpansion, back.biomeTeleporter) = (config, expansion, teleporter);
            ProgressInteract(back.gameObject, back.TryTeleport).interactHint = "Travel back";
            Wiring.WireTree(travel);
            config.onSaveGameEvent.AddListener(teleporter.SaveData);
            config.onLoadGameEvent.AddListener(teleporter.LoadData);
            config.onLoadGameEvent.AddListener(back.LoadData);
            config.onLoadGameEvent.AddListener(() => travel.SetActive(true));

            // Four required counts, four remaining counts, four gems and four parts. This matches
            // the four items each biome asks for in MakeSecondBiome.
            nextBuy.itemsRequired = new int[4];
            nextBuy.currQuantityLeft = new int[4];
            nextBuy.gemsList = Enumerable.Range(0, 4).Select(i => ProgressPart<Transform>(nextBuy, "Gem" + i).gameObject).ToArray();
            // One orb prefab, without gravity, with drag 2 and a starting force of 3. All four
            // parts share it.
            var orb = Content.Prefab("BuyNextBiomeOrb", typeof(Rigidbody), typeof(SpriteRenderer), typeof(BuyNextBiomeOrb)).GetComponent<BuyNextBiomeOrb>();
            orb.rb = orb.GetComponent<Rigidbody>();
            orb.rb.useGravity = false;
            orb.rb.drag = 2;
            orb.initialForce = 3;
            orb.sp = orb.GetComponent<SpriteRenderer>();
            Wiring.WireTree(orb.gameObject);
            nextBuy.buyNextBiomeParts = Enumerable.Range(0, 4).Select(i =>
            {
                var part = ProgressPart<Prop_BuyNextBiomePart>(nextBuy, "BuyNextBiomePart" + i);
                // x = i * 1.5 - 2.25 puts the four parts at -2.25, -0.75, 0.75 and 2.25, a row
                // centred on the monolith.
                part.transform.localPosition = new Vector3(i * 1.5f - 2.25f, 1, 1.5f);
                part.buyNextBiome = nextBuy;
                part.bundleOrb = orb;
                // Interacting with a part calls AddItems on it.
                part.interactable = ProgressInteract(part.gameObject, part.AddItems);
                Wiring.WireTree(part.gameObject);
                return part;
            }).ToArray();
        }

        static void MakeIslandParts()
        {
            IsleParentGenerator isle = GameContent.IsleParent;
            // Both components are added to the island generator and point back at it.
            isle.gameObject.AddComponent<IPG_PassiveIsland>().IPG = isle;
            isle.gameObject.AddComponent<IPG_Events>().ipg = isle;

            // The bundle prefab floats, with no gravity and drag 5. Breaking it goes through
            // BreakJar, and its config's load event restores it.
            var bundle = Content.Prefab("SkillBundle", typeof(BoxCollider), typeof(Rigidbody), typeof(PropConfig), typeof(DoSimpleTween), typeof(Prop_Bundle)).GetComponent<Prop_Bundle>();
            bundle.GetComponent<Rigidbody>().useGravity = false;
            bundle.GetComponent<Rigidbody>().drag = 5;
            (bundle.propConfig, bundle.doSimpleTween) = (bundle.GetComponent<PropConfig>(), bundle.GetComponent<DoSimpleTween>());
            bundle.propConfig.checkNearPropsLayer = GameContent.NearPropsLayer;
            bundle.interactable = ProgressInteract(bundle.gameObject, bundle.BreakJar);
            bundle.propConfig.onLoadGameEvent.AddListener(bundle.LoadData);
            Wiring.WireTree(bundle.gameObject);
            // A bundle a skill: the monolith discount on the first part, dash and glide, double jump and infinite craft, sea barrels and
            // machine numbers on the parts that expanding the island opens.
            BiomeInfo meadow = GameContent.Archipelago.islands[0].biomeInfo;
            meadow.bundleGO = bundle;
            // The four groups hold upgrade indices 44; 35 and 33; 34 and 24; 31 and 32. Each
            // BundleInfo takes its upgrade by index and needs no items. First throws if an index
            // has no upgrade, so these must stay within 0 to 49.
            meadow.bundlesArray = new[] { new[] { 44 }, new[] { 35, 33 }, new[] { 34, 24 }, new[] { 31, 32 } }.Select(group => new BiomeInfo.BundleGroup { BundlesList = group.Select(index =>
            {
                var bundleInfo = ScriptableObject.CreateInstance<BundleInfo>();
                bundleInfo.upgradeInfo = upgrades.First(u => u.upgradeIndex == index);
                bundleInfo.itemsNeededArray = new BundleInfo.ItemNeeded[0];
                return bundleInfo;
            }).ToArray() }).ToArray();

            // The island core is a free build with a glowing mesh and a turning part. Placing it
            // sets its biome, interacting tries to activate the island, and breaking it calls
            // DestroyIslandCore.
            var core = Builds.Make("IslandCore", null, typeof(ParticleSystem), typeof(MeshRenderer), typeof(Build_IslandCore)).GetComponent<Build_IslandCore>();
            (core.doSimpleTween, core.gardenItem, core.interactable, core.glowParticle, core.mesh) = (core.GetComponent<DoSimpleTween>(), core.GetComponent<GardenItem>(), core.GetComponent<Interactable>(), core.GetComponent<ParticleSystem>(), core.GetComponent<MeshRenderer>());
            core.mesh.sharedMaterial = new Material((Shader)null);
            core.meshRotatePart = ProgressPart<MeshRenderer>(core, "RotatePart");
            core.meshRotatePart.sharedMaterial = new Material((Shader)null);
            core.rotatePart = core.meshRotatePart.gameObject.AddComponent<rotateCube>();
            core.interactable.onInteractEvent.AddListener(core.TryActivateIsland);
            core.gardenItem.onPlacedEvent.AddListener(core.SetBiome);
            core.gardenItem.onSaveGameEvent.AddListener(core.SaveData);
            core.gardenItem.onLoadGameEvent.AddListener(core.LoadData);
            core.gardenItem.onBreakBuildEvent.AddListener(core.DestroyIslandCore);
        }

        static void MakeMovers()
        {
            teleportButton = UiPrefab<UI_TeleporterTeleportButton>("TeleportButton");
            // Clicking a teleport button teleports to its location.
            teleportButton.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(teleportButton.TeleportToLocation);
            // The sky ring is a trigger sphere of radius 1.5. PlayerGarden gets it in
            // SetupProgress.
            skyRing = Content.Prefab("RingInSky", typeof(SphereCollider), typeof(RingInSky));
            skyRing.GetComponent<SphereCollider>().isTrigger = true;
            skyRing.GetComponent<SphereCollider>().radius = 1.5f;

            // The teleport platform opens its menu on interact. It joins the teleporter list when
            // placed and leaves it when broken.
            var platform = Builds.Make("TeleportPlatform", null, typeof(Build_TeleportPlatform)).GetComponent<Build_TeleportPlatform>();
            platform.gardenItem = platform.GetComponent<GardenItem>();
            platform.gardenItem.interactable.onInteractEvent.AddListener(platform.OpenTeleportMenu);
            platform.gardenItem.onPlacedEvent.AddListener(platform.AddToTeleporterList);
            platform.gardenItem.onSaveGameEvent.AddListener(platform.SaveData);
            platform.gardenItem.onLoadGameEvent.AddListener(platform.LoadData);
            platform.gardenItem.onBreakBuildEvent.AddListener(platform.RemoveToTeleporterList);

            var longJump = Builds.Make("LongJump", null, typeof(Build_LongJump)).GetComponent<Build_LongJump>();
            // The long jump sits on BuildPart rather than Build. GardenItemColl's collision mask
            // still includes that layer.
            longJump.gameObject.layer = LayerMask.NameToLayer("BuildPart");
            longJump.chargeJumpParticles = ProgressPart<ParticleSystem>(longJump, "ChargeParticles");
        }

        /// <summary>
        /// Adds the Beach as biome index 1. It reuses the meadow's maps and island parts and is
        /// placed at x = 300.
        /// </summary>
        static void MakeSecondBiome()
        {
            ArchipelagoInfo archipelago = GameContent.Archipelago;
            BiomeInfo meadow = archipelago.islands[0].biomeInfo;
            var biome = ScriptableObject.CreateInstance<BiomeInfo>();
            biome.name = biome.biomeName = "Beach";
            biome.biomeIndex = 1;
            biome.possibleMaps = meadow.possibleMaps;
            biome.islePartsArray = meadow.islePartsArray;
            // The meadow's next biome costs 5 each of items 230 to 233. The Beach asks 5 each of
            // items 234 to 237 and gives item 238 as a reward.
            meadow.itemsRequiredBuyNextBiome = Enumerable.Range(0, 4).Select(i => new BiomeInfo.ItemRequired { itemInfo = GameContent.Items[230 + i], quantityNeeded = 5 }).ToArray();
            biome.itemsRequiredBuyNextBiome = Enumerable.Range(0, 4).Select(i => new BiomeInfo.ItemRequired { itemInfo = GameContent.Items[234 + i], quantityNeeded = 5, itemAsReward = GameContent.Items[238] }).ToArray();
            archipelago.islands = archipelago.islands.Append(new ArchipelagoInfo.Island { islandPosition = new Vector3(300, 0, 0), biomeInfo = biome }).ToArray();
        }
    }
}
