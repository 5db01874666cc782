using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
    // Island progress, market and shops, teleporters: items 230-259.
    public static partial class GameScene
    {
        static bool progressContentMade;
        static UI_MarketTradeButton marketTradeButton;
        static UI_TradeButton tradeButton;
        static UI_ShopSlot shopSlot;
        static UpgradeInfo[] upgrades;
        static TradePostTradeInfo tradeInfo;
        static UI_MeteoriteFinder meteoriteButton;
        static UI_ItemMaterial itemMaterial;
        static MeteoriteFinderInfo mineralRain;
        static UI_TeleporterTeleportButton teleportButton;
        static GameObject skyRing;

        static partial void SetupProgress(List<GameObject> objects, GameObject player)
        {
            if (!progressContentMade)
            {
                progressContentMade = true;
                MakeShops();
                MakeMonolith();
                MakeSecondBiome();
                MakeIslandParts();
                MakeMovers();
            }
            player.GetComponent<PlayerGarden>().skillRingGO = skyRing;

            var market = objects.Get<UI_MarketManager>();
            market.tradeButtonPrefab = marketTradeButton;
            market.tradesParent = TradesParent(market);
            ProgressButton(market, "MarketReroll", market.ResetTrades);
            ProgressButton(market, "MarketClose", market.CloseMenu);

            var tradePost = objects.Get<UI_TradePostManager>();
            tradePost.tradeButtonPrefab = tradeButton;
            tradePost.tradesParent = TradesParent(tradePost);
            tradePost.biomeTrades = GameContent.Archipelago.islands.Select(i => new UI_TradePostManager.BiomeTrades { biomeName = i.biomeInfo.biomeName, possibleTrades = tradeInfo }).ToArray();
            ProgressButton(tradePost, "TradePostReroll", tradePost.ResetTrades);
            ProgressButton(tradePost, "TradePostClose", tradePost.CloseMenu);

            var finder = objects.Get<UI_MeteoriteFinderManager>();
            (finder.buttonPrefab, finder.itemMaterialPrefab, finder.infoList) = (meteoriteButton, itemMaterial, new[] { mineralRain });

            var teleports = objects.Get<TeleportPlatformManager>();
            teleports.teleportButtonPrefab = teleportButton;
            teleports.teleporterParent = TradesParent(teleports);
            teleports.currTeleportInputField = Under<TMPro.TMP_InputField>(teleports.gameObject);
            teleports.currTeleportInputField.onEndEdit.AddListener(teleports.SetCustomName);
            ProgressButton(teleports, "TeleportClose", teleports.CloseMenu);

            var zones = objects.Get<ZoneManager>();
            zones.zones[0].zoneParts = new PartManager[0];
            var zone = new GameObject("Zone 1");
            zone.transform.position = new Vector3(0, 40, 0);
            var block = ProgressPart<ToggleBlockState>(zone.transform, "ToggleBlock", typeof(BoxCollider));
            block.blockStates = new[] { new ToggleBlockState.BlockState { canMove = true, finalPos = zone.transform.position }, new ToggleBlockState.BlockState { canMove = true, finalPos = zone.transform.position + Vector3.up * 3 } };
            block.gameObject.layer = LayerMask.NameToLayer("Solid");
            var pad = ProgressPart<ToggleButton>(zone.transform, "JumpPad", typeof(Animator), typeof(BoxCollider));
            pad.transform.localPosition = new Vector3(4, 0, 0);
            pad.GetComponent<BoxCollider>().isTrigger = true;
            (pad.ToggleBlockStateList, pad.force) = (new[] { block }, 12);
            zones.zones = new[] { zones.zones[0], new ZoneManager.Zone { zoneParent = zone, zoneParts = new PartManager[0] } };

            var shop = objects.Get<UI_CreditShopManager>();
            shop.shopSlotPrefab = shopSlot;
            shop.upgradeGroups = new[] { new UI_CreditShopManager.UpgradeGroup { upgradeGroupName = "Island", upgradesList = upgrades.Select(u => new UI_CreditShopManager.SkillPerk { perkInfo = u }).ToArray() } };
            shop.pointsArray = Enumerable.Range(0, 5).Select(i =>
            {
                var point = Under<RectTransform>(shop.gameObject).gameObject;
                Under<UnityEngine.UI.Image>(point);
                Under<UnityEngine.UI.Image>(point);
                return point;
            }).ToArray();
            ProgressButton(shop, "CreditShopBuy", shop.BuyUpgrade);
            ProgressButton(shop, "CreditShopToggle", shop.ToggleUpgrade);
            ProgressButton(shop, "CreditShopClose", shop.CloseMenu);
        }

        static T ProgressPart<T>(Component parent, string name, params System.Type[] types) where T : Component
        {
            var go = new GameObject(name, types);
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static Interactable ProgressInteract(GameObject go, UnityEngine.Events.UnityAction action)
        {
            var interactable = go.GetComponent<Interactable>() ?? go.AddComponent<Interactable>();
            if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
            go.layer = LayerMask.NameToLayer("Interact");
            interactable.onInteractEvent.AddListener(action);
            return interactable;
        }

        static T UiPrefab<T>(string name) where T : Component
        {
            var prefab = Content.Prefab(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
            Wiring.WireTree(prefab.gameObject);
            return prefab;
        }

        static Transform TradesParent(Component menu)
        {
            var parent = Under<UnityEngine.UI.VerticalLayoutGroup>(menu.gameObject).transform;
            Under<RectTransform>(parent.gameObject);
            Under<RectTransform>(parent.gameObject);
            return parent;
        }

        static void ProgressButton(Component menu, string name, UnityEngine.Events.UnityAction action)
        {
            var button = Under<UnityEngine.UI.Button>(menu.gameObject);
            button.name = name;
            button.onClick.AddListener(action);
        }

        static T Shop<T>(string name, UnityEngine.Events.UnityAction<T> open) where T : Component
        {
            GardenItem item = Builds.Make(name, null, typeof(AudioSource), typeof(T));
            var build = item.GetComponent<T>();
            item.interactable.onInteractEvent.AddListener(() => open(build));
            return build;
        }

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
            for (int i = 239; i < 259; i++)
            {
                GameContent.Items[i].canBeDoubledByChest = true;
                GameContent.Items[i].creditsWhenSell = 10;
                GameContent.Items[i].tradeInBiomesQuantity = new[] { new ItemInfo.TradeInBiome { tradeQuantity = new Vector2(4, 8) } };
            }
            tradeInfo = ScriptableObject.CreateInstance<TradePostTradeInfo>();
            tradeInfo.itemCanBeTradedList = GameContent.Items.Skip(239).Take(20).ToArray();
            upgrades = new[] { Upgrade(44, "Monolith discount", 100, 200, 300), Upgrade(48, "Market prices", 50, 100), Upgrade(49, "Sky rings", 200) };
            upgrades[0].onUpdateSkillEvent.AddListener(upgrades[0].Update_MonolithPrice);

            meteoriteButton = UiPrefab<UI_MeteoriteFinder>("MeteoriteFinderButton");
            itemMaterial = UiPrefab<UI_ItemMaterial>("ItemMaterial");
            mineralRain = ScriptableObject.CreateInstance<MeteoriteFinderInfo>();
            mineralRain.name = mineralRain.meteoriteName = "Mineral rain";
            mineralRain.itemMaterialList = new[] { new MeteoriteFinderInfo.ItemMaterial { itemInfo = GameContent.Items[250], quantityNeeded = 3 }, new MeteoriteFinderInfo.ItemMaterial { itemInfo = GameContent.Items[251], quantityNeeded = 2 } };
            mineralRain.onActivateEvent.AddListener(mineralRain.Meteorite_Minerals);
            var finder = Shop<Build_MeteoriteFinder>("MeteoriteFinder", f => f.OpenMenu());
            (finder.gardenItem, finder.doSimpleTween, finder.sfx_BeaconMotor) = (finder.GetComponent<GardenItem>(), finder.GetComponent<DoSimpleTween>(), finder.GetComponent<AudioSource>());
            finder.beaconGO = ProgressPart<Transform>(finder, "Beacon").gameObject;
            finder.rotateCube = finder.beaconGO.AddComponent<rotateCube>();
            finder.fireParticles = ProgressPart<ParticleSystem>(finder, "Fire");

            var market = Shop<Build_Market>("Market", m => m.OpenCraftMenu());
            (market.doSimpleTween, market.interactable, market.sfx_NewTrades) = (market.GetComponent<DoSimpleTween>(), market.GetComponent<Interactable>(), market.GetComponent<AudioSource>());
            market.clickerReceiver = market.gameObject.AddComponent<Build_ClickerReceiver>();
            market.clickerReceiver.onClickEvent.AddListener(market.TakeOutItemsFromClicker);
            var marketItem = market.GetComponent<GardenItem>();
            marketItem.interactable.onInteract2Event.AddListener(market.TakeOutItems);
            marketItem.onSaveGameEvent.AddListener(market.SaveData);
            marketItem.onLoadGameEvent.AddListener(market.LoadData);
            marketItem.onBreakBuildEvent.AddListener(market.ReturnItemsToPlayer);
            var post = Shop<Build_TradePost>("TradePost", p => p.OpenCraftMenu());
            (post.doSimpleTween, post.interactable, post.sfx_NewTrades) = (post.GetComponent<DoSimpleTween>(), post.GetComponent<Interactable>(), post.GetComponent<AudioSource>());
            post.GetComponent<GardenItem>().onPlacedEvent.AddListener(post.Setup);
            var shop = Shop<Build_CreditShop>("CreditShop", c => c.OpenCraftMenu());
            (shop.doSimpleTween, shop.sfx_CanBuy, shop.particles) = (shop.GetComponent<DoSimpleTween>(), shop.GetComponent<AudioSource>(), new ParticleSystem[0]);
            var shopItem = shop.GetComponent<GardenItem>();
            shopItem.onPlacedEvent.AddListener(shop.AddToShopsList);
            shopItem.onLoadGameEvent.AddListener(shop.LoadData);
            shopItem.onBreakBuildEvent.AddListener(shop.RemoveToShopsList);
        }

        static void MakeMonolith()
        {
            Prop_BiomeEspansionManager monolith = GameContent.IsleParent.expansionMonolithGO;
            Prop_BiomeExpansion expansion = monolith.biomeExpansion;
            Prop_BuyNextBiome nextBuy = monolith.biomeNextBuy;
            var config = monolith.GetComponent<PropConfig>();
            expansion.biomeEspansionManager = nextBuy.biomeEspansionManager = monolith;
            expansion.propConfig = nextBuy.propConfig = config;
            expansion.ringsMeshList = Enumerable.Range(0, 4).Select(i => ProgressPart<MeshRenderer>(expansion, "Ring" + i)).ToArray();
            expansion.interactable = ProgressInteract(expansion.gameObject, expansion.TryExpand);
            config.onSaveGameEvent.AddListener(expansion.SaveData);
            config.onSaveGameEvent.AddListener(nextBuy.SaveData);
            config.onLoadGameEvent.AddListener(expansion.LoadData);
            config.onLoadGameEvent.AddListener(nextBuy.LoadData);

            nextBuy.itemsRequired = new int[4];
            nextBuy.currQuantityLeft = new int[4];
            nextBuy.gemsList = Enumerable.Range(0, 4).Select(i => ProgressPart<Transform>(nextBuy, "Gem" + i).gameObject).ToArray();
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
                part.transform.localPosition = new Vector3(i * 1.5f - 2.25f, 1, 1.5f);
                part.buyNextBiome = nextBuy;
                part.bundleOrb = orb;
                part.interactable = ProgressInteract(part.gameObject, part.AddItems);
                Wiring.WireTree(part.gameObject);
                return part;
            }).ToArray();
        }

        static void MakeIslandParts()
        {
            IsleParentGenerator isle = GameContent.IsleParent;
            isle.gameObject.AddComponent<IPG_PassiveIsland>().IPG = isle;
            isle.gameObject.AddComponent<IPG_Events>().ipg = isle;

            var bundle = Content.Prefab("SkillBundle", typeof(BoxCollider), typeof(Rigidbody), typeof(PropConfig), typeof(DoSimpleTween), typeof(Prop_Bundle)).GetComponent<Prop_Bundle>();
            bundle.GetComponent<Rigidbody>().useGravity = false;
            bundle.GetComponent<Rigidbody>().drag = 5;
            (bundle.propConfig, bundle.doSimpleTween) = (bundle.GetComponent<PropConfig>(), bundle.GetComponent<DoSimpleTween>());
            bundle.interactable = ProgressInteract(bundle.gameObject, bundle.BreakJar);
            bundle.propConfig.onLoadGameEvent.AddListener(bundle.LoadData);
            Wiring.WireTree(bundle.gameObject);
            var bundleInfo = ScriptableObject.CreateInstance<BundleInfo>();
            bundleInfo.upgradeInfo = upgrades[0];
            bundleInfo.itemsNeededArray = new BundleInfo.ItemNeeded[0];
            BiomeInfo meadow = GameContent.Archipelago.islands[0].biomeInfo;
            meadow.bundleGO = bundle;
            meadow.bundlesArray = new[] { new BiomeInfo.BundleGroup { BundlesList = new[] { bundleInfo } } };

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
            teleportButton.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(teleportButton.TeleportToLocation);
            skyRing = Content.Prefab("RingInSky", typeof(SphereCollider), typeof(RingInSky));
            skyRing.GetComponent<SphereCollider>().isTrigger = true;
            skyRing.GetComponent<SphereCollider>().radius = 1.5f;

            var platform = Builds.Make("TeleportPlatform", null, typeof(Build_TeleportPlatform)).GetComponent<Build_TeleportPlatform>();
            platform.gardenItem = platform.GetComponent<GardenItem>();
            platform.gardenItem.interactable.onInteractEvent.AddListener(platform.OpenTeleportMenu);
            platform.gardenItem.onPlacedEvent.AddListener(platform.AddToTeleporterList);
            platform.gardenItem.onSaveGameEvent.AddListener(platform.SaveData);
            platform.gardenItem.onLoadGameEvent.AddListener(platform.LoadData);
            platform.gardenItem.onBreakBuildEvent.AddListener(platform.RemoveToTeleporterList);

            var longJump = Builds.Make("LongJump", null, typeof(Build_LongJump)).GetComponent<Build_LongJump>();
            longJump.gameObject.layer = LayerMask.NameToLayer("BuildPart");
            longJump.chargeJumpParticles = ProgressPart<ParticleSystem>(longJump, "ChargeParticles");
        }

        static void MakeSecondBiome()
        {
            ArchipelagoInfo archipelago = GameContent.Archipelago;
            BiomeInfo meadow = archipelago.islands[0].biomeInfo;
            var biome = ScriptableObject.CreateInstance<BiomeInfo>();
            biome.name = biome.biomeName = "Beach";
            biome.biomeIndex = 1;
            biome.possibleMaps = meadow.possibleMaps;
            biome.islePartsArray = meadow.islePartsArray;
            meadow.itemsRequiredBuyNextBiome = Enumerable.Range(0, 4).Select(i => new BiomeInfo.ItemRequired { itemInfo = GameContent.Items[230 + i], quantityNeeded = 5 }).ToArray();
            biome.itemsRequiredBuyNextBiome = Enumerable.Range(0, 4).Select(i => new BiomeInfo.ItemRequired { itemInfo = GameContent.Items[234 + i], quantityNeeded = 5, itemAsReward = GameContent.Items[238] }).ToArray();
            archipelago.islands = archipelago.islands.Append(new ArchipelagoInfo.Island { islandPosition = new Vector3(300, 0, 0), biomeInfo = biome }).ToArray();
        }
    }
}
