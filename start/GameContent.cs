/*
 * Builds the island game's basic content in code. Each piece is made on its first read and kept in
 * a static field, so later reads return the same object. Items is the hub: the item-dropping prop
 * from Resource, the Bell and LastLetter all index into it, and ItemsTypes groups it by item type.
 * Prefabs come from Content.Prefab with their component fields filled by hand, and Wiring.WireTree
 * runs only after those fields are set. Archipelago, IsleParent and LastLetter each change shared
 * objects the first time they are read, such as Content.BiomeBlocks[0] and item 170.
 */
using System.Linq;
using UnityEngine;

namespace Start
{
    /// <summary>The island game's plainest content: items, the first biome and its island parts, props and prefabs.</summary>
    public static class GameContent
    {
        /// <summary>
        /// GameScene sizes the inventory, pickup and crafting count arrays by this, so every item
        /// ID must stay below 320.
        /// </summary>
        public const int ItemCount = 320;
        static ItemInfo[] items;
        static ItemPrefab itemPrefab;
        static ArchipelagoInfo archipelago;
        static IsleParentGenerator isleParent;
        static LetterInSea lastLetter;

        /// <summary>Every item the code names by index exists; each is a material unless its area's content says more.</summary>
        public static ItemInfo[] Items
        {
            get
            {
                if (items == null)
                {
                    // Each item's ID equals its array index, so Items[i].itemID is always i.
                    items = Enumerable.Range(0, ItemCount).Select(i =>
                    {
                        var item = ScriptableObject.CreateInstance<ItemInfo>();
                        item.name = item.itemName = "Item " + i;
                        item.itemID = i;
                        item.timeToRightClick = 0.5f; // the hotbar's hold time for a right-click and wait between left-clicks
                        return item;
                    }).ToArray();
                    items[1].itemName = "Wood";
                    items[2].itemName = "Stone";
                    ItemInfo bell = items[171];
                    bell.itemName = "Bell";
                    bell.itemType = ItemInfo.ItemType.Artifact;
                    bell.artifactIndex = 4;
                    bell.artifactEfficiency = 0.5f;
                    // The listener is added once, because this block runs only while the array is
                    // still null.
                    bell.onPickupEvent.AddListener(bell.ActivateArtifact);
                }
                return items;
            }
        }

        /// <summary>
        /// Rebuilt on every read. Each call also rewrites itemTypeIndex with the item's position
        /// within its own type, so that if items 171 and 200 were the only two Artifacts they would
        /// get 0 and 1. Types changed later, such as item 170 becoming a Note, show up only on
        /// reads made after the change, and GameScene reads this after every area's setup.
        /// </summary>
        public static ItemList.ItemsType[] ItemsTypes => System.Enum.GetValues(typeof(ItemInfo.ItemType)).Cast<ItemInfo.ItemType>().Select(type =>
        {
            var list = Items.Where(i => i.itemType == type).ToArray();
            for (int i = 0; i < list.Length; i++) list[i].itemTypeIndex = i;
            return new ItemList.ItemsType { itemTypeName = type.ToString(), itemsList = list };
        }).ToArray();

        public static ItemPrefab ItemPrefab
        {
            get
            {
                if (itemPrefab == null)
                {
                    itemPrefab = Content.Prefab("ItemPrefab", typeof(SphereCollider), typeof(Rigidbody), typeof(SpriteRenderer), typeof(ItemPrefab)).GetComponent<ItemPrefab>();
                    // A trigger collider reports overlaps without blocking bodies that move into
                    // it.
                    itemPrefab.GetComponent<SphereCollider>().isTrigger = true;
                    itemPrefab.sp = itemPrefab.GetComponent<SpriteRenderer>();
                }
                return itemPrefab;
            }
        }

        /// <summary>
        /// A size by size texture with every pixel set to black, so Map(3) gives nine pixels and
        /// Map(2) gives four.
        /// </summary>
        static Texture2D Map(int size)
        {
            var map = new Texture2D(size, size);
            for (int x = 0; x < size; x++) for (int y = 0; y < size; y++) map.SetPixel(x, y, Color.black);
            return map;
        }

        /// <summary>A tree: a prop that drops wood when broken, and unlocks its achievement.</summary>
        public static TakeOutResource Tree
        {
            // Not cached: each read makes a new tree prefab with a new listener.
            get
            {
                TakeOutResource tree = Resource("Tree", "Tree", Items[1]);
                tree.onDestroyEvent.AddListener(tree.ACH_BreakingATree);
                return tree;
            }
        }

        /// <summary>Props grow clear of other props and of builds.</summary>
        public static LayerMask NearPropsLayer => LayerMask.GetMask("PropTrigger", "Build", "Player");

        /// <summary>A prop that the player clicks to break for the given item.</summary>
        public static TakeOutResource Resource(string prefabName, string propName, ItemInfo drop)
        {
            // One prefab carries every component a breakable prop needs, and the lines below link
            // them to each other by hand.
            var prop = Content.Prefab(prefabName, typeof(BoxCollider), typeof(PropConfig), typeof(DoSimpleTween), typeof(MatTintColorMesh), typeof(Interactable), typeof(TakeOutResource)).GetComponent<TakeOutResource>();
            prop.gameObject.layer = LayerMask.NameToLayer("Interact");
            var use = prop.GetComponent<Interactable>();
            (use.interactHint, use.keyInteract, use.keyInteract2) = ("Break", "Click", "");
            use.onInteractEvent.AddListener(prop.TryTakeOut);
            prop.propName = propName;
            // One drop group with a single drop of the given item; FallenProp later sets this
            // group's spawn quantity.
            prop.itemPoolGroups = new[] { new TakeOutResource.ItemDropGroup { itemPool = new[] { new TakeOutResource.ItemDrop { itemInfo = drop } } } };
            prop.propConfig = prop.GetComponent<PropConfig>();
            prop.propConfig.checkNearPropsLayer = NearPropsLayer;
            prop.doSimpleTween = prop.GetComponent<DoSimpleTween>();
            prop.matTintColorMesh = prop.GetComponent<MatTintColorMesh>();
            // Runs after every field above is set, so the wiring sees the finished prop.
            Wiring.WireTree(prop.gameObject);
            return prop;
        }

        public static ArchipelagoInfo Archipelago
        {
            get
            {
                if (archipelago == null)
                {
                    // Changes the shared first biome block itself, so every other user of
                    // Content.BiomeBlocks[0] sees it as one-time and spawning trees.
                    var block = Content.BiomeBlocks[0];
                    block.oneTime = true;
                    block.propToSpawn = new[] { new Block.Prop { propTypes = new[] { "Tree" }, itemPrefabs = new[] { Tree } } };

                    var template = Content.Prefab("BlockTemplate");
                    var cell = new GameObject("Cell", typeof(IslandBlock_Info));
                    cell.transform.SetParent(template.transform, false);
                    cell.GetComponent<IslandBlock_Info>().baseBlock = true;
                    // The base cell spans 6 by 2 by 6 units under the template.
                    cell.transform.localScale = new Vector3(6, 2, 6);

                    var part = ScriptableObject.CreateInstance<IslePartInfo>();
                    part.possibleMaps = new[] { Map(3) };
                    part.blocksArray_Base = new[] { new IslePartInfo.BlockGroup { blockGroupPrefabs = new[] { template } } };
                    // All three block-type lists point to one shared array, so a change made to
                    // one shows in all three.
                    part.blockTypes_Base = part.blockTypes_Extra = part.blockTypes_Sand = new[] { new IslePartInfo.BlockTypeIndex { blockTypeIndex = 0 } };
                    part.heightToBeSand = -100;
                    part.baseHeight = -1; // the surface at y 1, a jump above the shallow sea that the bottles float in
                    part.probMoreHeightBaseBlock = 0;

                    var biome = ScriptableObject.CreateInstance<BiomeInfo>();
                    biome.biomeName = "Meadow";
                    biome.possibleMaps = new[] { Map(2) };
                    // Four island parts that share the same part data, priced 100 times their
                    // position plus one: 100, 200, 300 and 400 points.
                    biome.islePartsArray = Enumerable.Range(0, 4).Select(i => new BiomeInfo.MapPixel { islePartsInfo = part, pointsToBuyPart = 100 * (i + 1) }).ToArray();

                    archipelago = ScriptableObject.CreateInstance<ArchipelagoInfo>();
                    archipelago.islands = new[] { new ArchipelagoInfo.Island { islandPosition = Vector3.zero, biomeInfo = biome } };
                }
                return archipelago;
            }
        }

        public static IsleParentGenerator IsleParent
        {
            get
            {
                if (isleParent == null)
                {
                    isleParent = Content.Prefab("IsleParentGenerator", typeof(IsleParentGenerator), typeof(SaveData_IPG), typeof(CropsTimeManager)).GetComponent<IsleParentGenerator>();
                    isleParent.expansionLevel = 0;
                    isleParent.saveData_IPG = isleParent.GetComponent<SaveData_IPG>();
                    // The save component links back to the generator that owns it.
                    isleParent.saveData_IPG.IsleParentGenerator = isleParent;
                    isleParent.partGenerator = Content.Prefab("IsleGenerator", typeof(IsleGenerator)).GetComponent<IsleGenerator>();
                    isleParent.cropsTimeManager = isleParent.GetComponent<CropsTimeManager>();
                    isleParent.vacuumsManager = Child<IPG_VacuumsManager>(isleParent, "VacuumsManager");
                    // The monolith gets its biome expansion and its next-biome purchase as two
                    // child objects made by Child.
                    var monolith = Content.Prefab("Monolith", typeof(BoxCollider), typeof(PropConfig), typeof(Prop_BiomeEspansionManager)).GetComponent<Prop_BiomeEspansionManager>();
                    monolith.biomeExpansion = Child<Prop_BiomeExpansion>(monolith, "BiomeExpansion");
                    monolith.biomeNextBuy = Child<Prop_BuyNextBiome>(monolith, "BuyNextBiome");
                    isleParent.expansionMonolithGO = monolith;
                    // Wires the part generator and the monolith before the parent that points to
                    // both.
                    Wiring.WireTree(isleParent.partGenerator.gameObject);
                    Wiring.WireTree(monolith.gameObject);
                    Wiring.WireTree(isleParent.gameObject);
                }
                return isleParent;
            }
        }

        /// <summary>The last letter, floating in the sea once the final is reached.</summary>
        public static LetterInSea LastLetter
        {
            get
            {
                if (lastLetter == null)
                {
                    lastLetter = Content.Prefab("LastLetter", typeof(SphereCollider), typeof(LetterInSea)).GetComponent<LetterInSea>();
                    lastLetter.letterInfo = Items[170];
                    // Item 170 becomes a Note only on this first read, so ItemsTypes must be read
                    // after LastLetter for the letter to be listed as a Note.
                    Items[170].itemType = ItemInfo.ItemType.Note;
                }
                return lastLetter;
            }
        }

        /// <summary>
        /// Makes a named child at the parent's local origin and returns the one component added to
        /// it.
        /// </summary>
        static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }
    }
}
