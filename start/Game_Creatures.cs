/*
 * Sets up the creatures: Machines, Weapons, Summons and Wild each run once behind a flag, while
 * the single creatures (Cow, Chicken, Crab, ButterflyBug, Dog) are made on first read and cached.
 * The builders stack on one another: Body gives a collider, a rigidbody and an interactable on the
 * Enemy layer; Creature adds health, loot and a tinted sprite; Animal adds wandering and click
 * damage; Hostile adds a trigger that hurts the player. Weapon builds a bullet prefab with a
 * damage child and a WeaponInfo for its item, and Wire runs a modifier where the bullet hits the
 * ground. Weapons and Summons also append recipes to the workbench, and SetupCreatures calls all
 * of these and fits the pet menu and the scene's flying pet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>Creatures area: creatures and their machines, pets and summons, weapons and projectiles.</summary>
    public static partial class GameScene
    {
        public static class Creatures
        {
            /// <summary>
            /// Item indices passed to Item and Recipe, which overwrite the ItemInfo at each index.
            /// </summary>
            public const int Meat = 200, Butterfly = 201, Milk = 202, CowItem = 203, Soul = 204, Shell = 205, Goo = 206, LightStaff = 207, ChargeStaff = 208, Egg = 25, Net = 44, Bone = 63, ClonerFuel = 117;
            public const int Wand = 210, BombStaff = 211, SummonStaff = 212, SeedStaff = 213, TeleportStaff = 214, WorkerSummon = 215, DogItem = 216, CrafterSummon = 217, SlayerSummon = 218, BeetleStaff = 219;
            /// <summary>
            /// Caches for the creatures. Turtle, slime, zombie and bat are filled only by Wild.
            /// </summary>
            static EnemyHealth cow, chicken, crab;
            static Creature_Bug butterfly;
            static EnemyHealth turtle, slime, zombie, bat;
            static Pet dog;
            /// <summary>
            /// One flag per setup method, so each body runs once however many times it is called.
            /// </summary>
            static bool machinesMade, weaponsMade, summonsMade, wildMade;

            /// <summary>The creature machines: cloner, cauldrons, incubator, slayer and trapper.</summary>
            public static void Machines()
            {
                if (machinesMade) return;
                // The flag is set before any work, so a repeat call made while setup is running
                // returns at once instead of building twice.
                machinesMade = true;
                // The items the machines use are named first, so the cauldrons below read named
                // ItemInfos by index.
                Item(ClonerFuel, "Cloner Fuel");
                Item(Soul, "Soul");
                Item(Bone, "Bone");
                var cloner = Machine<Build_Cloner>("Cloner", "TryEnterItems", typeof(rotateCube));
                // Placing the cloner runs SetupWhenPlaced.
                cloner.gardenItem.onPlacedEvent.AddListener(cloner.SetupWhenPlaced);
                // The creature's bar sits in its own panel, which the cloner hides when its creature is used up.
                cloner.quantityBar_Creature = Under<Image>(Under<RectTransform>(cloner.gameObject).gameObject);
                var offerings = Machine<Build_CauldronOfferings>("CauldronOfferings", "TryEnterItems");
                offerings.boneInfo = GameContent.Items[Bone];
                // Bones are given as a (min, max) pair of 1 and 3.
                offerings.minMaxBones = new Vector2(1, 3);
                var spirits = Machine<Build_CauldronSpirits>("CauldronSpirits", "TryEnterItem");
                spirits.boneInfo = GameContent.Items[Bone];
                spirits.soulInfo = GameContent.Items[Soul];
                Machine<Build_Incubator>("Incubator", "TakeOutItems");
                // The slayer and the trapper both take range config and charge from other builds.
                // The slayer hits Enemy-layer creatures within radius 5 with timeToAttack from 0.5
                // to 1, and the trapper within radius 3 with a fixed timeToAttack of 1.
                var slayer = Machine<Build_SlayerManual>("SlayerManual", "TryDoAction", typeof(Build_RangeConfig), typeof(Build_ChargeByOthers));
                slayer.enemyMask = LayerMask.GetMask("Enemy");
                slayer.radius = 5;
                slayer.timeToAttack = new Vector2(0.5f, 1);
                var trapper = Machine<Build_Trapper>("Trapper", "TryDoAction", typeof(Build_RangeConfig), typeof(Build_ChargeByOthers));
                trapper.enemyMask = LayerMask.GetMask("Enemy");
                trapper.radius = 3;
                trapper.timeToAttack = 1;
            }

            /// <summary>A weapon item: selecting it sets up its projectile, a click shoots it; its bullet carries the given modifiers.</summary>
            static GameObject Weapon(int id, string name, int damage, bool wall, params Type[] mods)
            {
                // Every bullet has a rigidbody, movement and a destroy modifier, plus whatever
                // modifier types are passed in mods.
                GameObject go = Content.Prefab(name + "Bullet", new[] { typeof(Rigidbody), typeof(ProjectileMovement), typeof(ProjectileMod_Destroy) }.Concat(mods).ToArray());
                var move = go.GetComponent<ProjectileMovement>();
                move.rb = go.GetComponent<Rigidbody>();
                // Damage sits on a separate child with a trigger sphere. The child points at the
                // movement and the movement points back at it.
                var hit = new GameObject("Damage", typeof(SphereCollider), typeof(ProjectileDamage)).GetComponent<ProjectileDamage>();
                hit.transform.SetParent(go.transform, false);
                hit.coll = hit.GetComponent<SphereCollider>();
                hit.coll.isTrigger = true;
                hit.projectileMovementParent = move;
                // Only the weapons made with wall set to true have ground-hit listeners added
                // later. The wand passes false and breaks in another way.
                hit.canTouch_Wall = wall;
                move.projectileDamage = hit;
                Wiring.WireTree(go);
                var projectile = ScriptableObject.CreateInstance<ProjectileInfo>();
                projectile.projectileParticles = Content.Prefab(name + "Particles", typeof(ProjectileDustDestroy));
                projectile.projectileHitParticles = Content.Prefab(name + "Hit");
                // All three movement curves are 0 across 0 to 1, so they add no side, height or
                // forward offset. Gravity is 0 and speed is 10 unless a weapon changes them, as
                // the teleport staff does.
                projectile.movementSide = projectile.movementHeight = projectile.movementForward = AnimationCurve.Constant(0, 1, 0);
                projectile.damage = damage;
                projectile.gravityScale = 0;
                projectile.projectileSpeed = 10;
                var weapon = ScriptableObject.CreateInstance<WeaponInfo>();
                weapon.bulletBasePrefab = move;
                weapon.projectileInfo = projectile;
                ItemInfo item = Item(id, name, ItemInfo.ItemType.Weapon);
                item.isWeapon = item.canEquip = item.canLeftClick = true;
                item.weaponCreditsOnUse = 0;
                item.weaponInfo = weapon;
                // Selecting the item sets up the weapon, deselecting resets it, and a left click
                // shoots. The teleport staff swaps this shoot listener out later.
                item.onHotbarSelectEvent.AddListener(item.SetUpWeapon);
                item.onHotbarDeselectEvent.AddListener(item.ResetWeapon);
                item.onLeftClickEvent.AddListener(item.ShootWeapon);
                // Returns the bullet rather than the item, so callers can reach its modifiers. The
                // item is found again through GameContent.Items.
                return go;
            }

            /// <summary>The wand's bolt hits props and creatures; the staffs' bolts explode, summon a creature, grow a tree or carry the player where they hit the ground.</summary>
            public static void Weapons()
            {
                if (weaponsMade) return;
                weaponsMade = true;
                GameObject wand = Weapon(Wand, "Wand", 2, false);
                // The wand's bolt breaks when its damage child runs out of lives, since it was
                // made without wall hits.
                wand.GetComponent<ProjectileMovement>().projectileDamage.onNoLifesEvent.AddListener(wand.GetComponent<ProjectileMod_Destroy>().DestroyProjectile);
                GameObject bomb = Weapon(BombStaff, "BombStaff", 10, true, typeof(ProjectileMod_Explosive));
                var explosive = bomb.GetComponent<ProjectileMod_Explosive>();
                explosive.projectileMovement = bomb.GetComponent<ProjectileMovement>();
                // On a ground hit the bomb explodes first and is then destroyed, in the order Wire
                // adds them.
                Wire(bomb, explosive.DoExplosion);
                GameObject summon = Weapon(SummonStaff, "SummonStaff", 0, true, typeof(ProjectileMod_Summon));
                summon.GetComponent<ProjectileMod_Summon>().solidMask = LayerMask.GetMask("Solid");
                // The summon and spawn modifiers use the bolt's own damage child.
                summon.GetComponent<ProjectileMod_Summon>().projectileDamage = summon.GetComponent<ProjectileMovement>().projectileDamage;
                Wire(summon, summon.GetComponent<ProjectileMod_Summon>().SummonCreature);
                GameObject seed = Weapon(SeedStaff, "SeedStaff", 0, true, typeof(ProjectileMod_SpawnProp));
                var spawnProp = seed.GetComponent<ProjectileMod_SpawnProp>();
                spawnProp.solidMask = LayerMask.GetMask("Solid");
                spawnProp.projectileDamage = seed.GetComponent<ProjectileMovement>().projectileDamage;
                // The seed staff spawns the first item prefab of the first biome's first prop and
                // reuses that prop's config.
                spawnProp.takeOutResource = Content.BiomeBlocks[0].propToSpawn[0].itemPrefabs[0];
                spawnProp.propConfig = spawnProp.takeOutResource.propConfig;
                Wire(seed, spawnProp.SummonProp);
                GameObject teleport = Weapon(TeleportStaff, "TeleportStaff", 0, true, typeof(ProjectileMod_TeleportMove));
                var move = teleport.GetComponent<ProjectileMod_TeleportMove>();
                move.rb = teleport.GetComponent<Rigidbody>();
                move.projectileMod_Destroy = teleport.GetComponent<ProjectileMod_Destroy>();
                // The teleport listens to the wall hit directly, without Wire, so no destroy
                // listener is added. DoTeleportMove holds the destroy modifier instead.
                teleport.GetComponent<ProjectileMovement>().projectileDamage.onWallCollEvent.AddListener(move.DoTeleportMove);
                ItemInfo staff = GameContent.Items[TeleportStaff];
                // These values change the projectile info that Weapon made for this item: gravity
                // 0.1, speed 5, and removal after 10 s.
                staff.weaponInfo.projectileInfo.gravityScale = 0.1f;
                staff.weaponInfo.projectileInfo.projectileSpeed = 5;
                staff.weaponInfo.projectileInfo.destroyAfterTime = 10;
                // The plain ShootWeapon listener that Weapon added is removed first, so one click
                // does not shoot twice.
                staff.onLeftClickEvent.RemoveListener(staff.ShootWeapon);
                staff.onLeftClickEvent.AddListener(staff.ShootWeapon_SetPlayerState_MovingBySpell);
                // Two staffs made at the workbench that shoot nothing: one lights the player's surroundings, one charges the machines around.
                foreach ((int id, string name) in new[] { (LightStaff, "Light Staff"), (ChargeStaff, "Charge Staff") })
                {
                    // These are made by Recipe, not Weapon, so they have no bullet or WeaponInfo.
                    // Their left click either toggles light or charges builds.
                    ItemInfo item = Recipe(id, name, 3, (1, 4), (2, 4));
                    item.itemType = ItemInfo.ItemType.Weapon;
                    // The array is replaced with a copy one item longer. Reading Workbench makes
                    // it first if needed.
                    Workbench.craftRecipesList = Workbench.craftRecipesList.Append(item).ToArray();
                    item.isWeapon = item.canEquip = item.canLeftClick = true;
                    item.weaponCreditsOnUse = 0;
                    item.onHotbarSelectEvent.AddListener(item.SetUpWeapon);
                    item.onHotbarDeselectEvent.AddListener(item.ResetWeapon);
                    item.onLeftClickEvent.AddListener(id == LightStaff ? item.ShootWeapon_ToggleNearLight : item.ShootWeapon_ChargeNearbyBuilds);
                }

                GameObject beetleBolt = Weapon(BeetleStaff, "BeetleStaff", 0, true, typeof(ProjectileMod_SpawnGO));
                // Item 0 makes Summon return before any item is created, so the beetle exists only
                // as what the bolt spawns. It lives for 5 s.
                var beetle = Summon<PetAI_SandBeattle>("SandBeetle", 0, "Interact");
                beetle.summonTimeAlive = 5;
                beetleBolt.GetComponent<ProjectileMod_SpawnGO>().itemToSpawn = beetle.gameObject;
                Wire(beetleBolt, beetleBolt.GetComponent<ProjectileMod_SpawnGO>().SummonObject);

                // The turret is a build that carries a Weapon, its stats and a near-enemy shooter.
                var turret = Builds.Make<Weapon>("Turret", Builds.Cost((2, 5)), null, typeof(WeaponStats), typeof(Weapon_NearEnemy));
                turret.startWithCooldown = true;
                // Every stat is a flat curve of 1 except lifetime, which is 1.5.
                WeaponStats stats = turret.weaponStats;
                (stats.stat_Duration, stats.stat_Damage, stats.stat_Lifetime, stats.stat_Cooldown, stats.stat_ProjectileQuantity, stats.stat_BulletScale, stats.stat_Pierce) =
                    (AnimationCurve.Constant(0, 1, 1), AnimationCurve.Constant(0, 1, 1), AnimationCurve.Constant(0, 1, 1.5f), AnimationCurve.Constant(0, 1, 1), AnimationCurve.Constant(0, 1, 1), AnimationCurve.Constant(0, 1, 1), AnimationCurve.Constant(0, 1, 1));
                // The turret shoots a black hole that removes itself after a time. It acts on the
                // Interact layer and has empty particle and detach lists.
                var hole = Content.Prefab("BlackHole", typeof(WeaponProjectileData), typeof(WeaponProjectile_DestroyAfterTime), typeof(WeaponEffect_BlackHole)).GetComponent<WeaponEffect_BlackHole>();
                hole.GetComponent<WeaponProjectile_DestroyAfterTime>().projectileData = hole.GetComponent<WeaponProjectileData>();
                (hole.interactMask, hole.particleSystems, hole.detachChildren) = (LayerMask.GetMask("Interact"), new ParticleSystem[0], new Transform[0]);
                turret.GetComponent<Weapon_NearEnemy>().projectile = hole.gameObject;
                // Each turret shot goes to the near-enemy component's ShootProjectile, which uses
                // the black hole set just above.
                Builds.On(turret.onShootEvent, turret.GetComponent<Weapon_NearEnemy>(), "ShootProjectile");
            }

            /// <summary>A bolt that runs its modifier where it hits the ground, then breaks.</summary>
            static void Wire(GameObject bullet, UnityEngine.Events.UnityAction modifier)
            {
                // Both listeners go on the same wall event in this order: modifier first, then
                // destroy.
                var hit = bullet.GetComponent<ProjectileMovement>().projectileDamage;
                hit.onWallCollEvent.AddListener(modifier);
                hit.onWallCollEvent.AddListener(bullet.GetComponent<ProjectileMod_Destroy>().DestroyProjectile);
            }

            /// <summary>A summon: it flies by the player until its time runs out; a click sends it away.</summary>
            static T Summon<T>(string name, int item, string sees) where T : Component
            {
                // Drag 5 and a trigger collider give the summon no physical collisions.
                T summon = Body(name, typeof(Animator), typeof(CreatureProperties), typeof(SummonInfo), typeof(T)).GetComponent<T>();
                summon.GetComponent<Rigidbody>().drag = 5;
                summon.GetComponent<SphereCollider>().isTrigger = true;
                Wiring.WireTree(summon.gameObject);
                var info = summon.GetComponent<SummonInfo>();
                var values = new (string, object)[] { ("creatureProperties", summon.GetComponent<CreatureProperties>()), ("summonInfo", info), ("interactable", summon.GetComponent<Interactable>()),
                    ("speed", 3000f), ("summonTimeAlive", 20f), ("summonTimeAliveTotal", 20f), ("minMaxIdle", new Vector2(0.5f, 1)), ("groundMask", (LayerMask)LayerMask.GetMask("Solid", "Floor", "Build")),
                    ("propDetectionMask", (LayerMask)LayerMask.GetMask("Solid", sees)), ("itemDetectionMask", (LayerMask)LayerMask.GetMask("Solid", "Coin")) };
                // Fields are set by reflection, by name. A name T lacks is skipped because
                // GetField returns null, so one list fits every pet AI type. The sees layer joins
                // Solid for prop detection.
                foreach (var (field, value) in values) typeof(T).GetField(field)?.SetValue(summon, value);
                Builds.On(summon.GetComponent<Interactable>().onInteractEvent, summon, "DoKillByHand");
                Builds.On(summon.GetComponent<Interactable>().onLookAtEvent, summon, "UpdateTypeTip");
                Builds.On(info.onSaveGameEvent, summon, "SaveData");
                Builds.On(info.onLoadGameEvent, summon, "LoadData");
                if (item == 0) return summon;
                // For any other item index, that item becomes a Summon item whose right click
                // summons this prefab.
                ItemInfo summonItem = Item(item, name + " Summon", ItemInfo.ItemType.Summon);
                summonItem.summonGO = summon.gameObject;
                summonItem.canRightClick = true;
                summonItem.onRightClickEvent.AddListener(summonItem.Summon);
                return summon;
            }

            /// <summary>The summons: a worker breaks props near the player, a crafter speeds up the workbenches, a slayer hits creatures.</summary>
            public static void Summons()
            {
                if (summonsMade) return;
                summonsMade = true;
                // Each summon detects props on its own layer: Interact for the worker, Build for
                // the crafter and Enemy for the slayer. Only the worker is allowed to break
                // things.
                Summon<PetAI_MinionWorker>("Worker", WorkerSummon, "Interact").skill_breakThings = true;
                Summon<PetAI_MinionCrafter>("Crafter", CrafterSummon, "Build");
                Summon<PetAI_Slayer>("Slayer", SlayerSummon, "Enemy");
                // The workbench makes the net, the cloner's fuel, the summons and the dog.
                Workbench.craftRecipesList = Workbench.craftRecipesList.Concat(new[] { Recipe(Net, "Net", 2, (1, 3)), Recipe(ClonerFuel, "Cloner Fuel", 2, (2, 3)), Recipe(WorkerSummon, "Worker Summon", 3, (1, 5), (2, 5)),
                    Recipe(CrafterSummon, "Crafter Summon", 3, (1, 5), (2, 5)), Recipe(SlayerSummon, "Slayer Summon", 3, (1, 5), (2, 5)), Recipe(DogItem, "Dog", 3, (Meat, 3)) }).ToArray();
            }

            /// <summary>A dog: it follows the player, or stays when told to in its menu.</summary>
            public static Pet Dog
            {
                get
                {
                    if (dog == null)
                    {
                        // Unlike the summons, the dog's Body collider is left solid, not a
                        // trigger.
                        dog = Body("Dog", typeof(Animator), typeof(CreatureProperties), typeof(Pet), typeof(PetAI_Walk)).GetComponent<Pet>();
                        var walk = dog.GetComponent<PetAI_Walk>();
                        walk.groundMask = LayerMask.GetMask("Solid", "Floor", "Build");
                        walk.speed = 3000;
                        dog.GetComponent<Rigidbody>().drag = 5;
                        // Stay and follow only turn the walking AI off and on.
                        dog.onStayEvent.AddListener(() => walk.enabled = false);
                        dog.onFollowEvent.AddListener(() => walk.enabled = true);
                        dog.GetComponent<Interactable>().onInteractEvent.AddListener(dog.OpenMenu);
                        Wiring.WireTree(dog.gameObject);
                        // checkGroundTrans is read only after WireTree, the same order that Animal
                        // keeps.
                        walk.checkGroundTrans.localPosition = new Vector3(0, 0.1f, 0.3f);
                        ItemInfo item = Item(DogItem, "Dog", ItemInfo.ItemType.Pet);
                        item.summonGO = dog.gameObject;
                        item.canRightClick = true;
                        // Its right click uses Summon_Creature, as the cow item does, not the
                        // summons' Summon.
                        item.onRightClickEvent.AddListener(item.Summon_Creature);
                    }
                    return dog;
                }
            }

            /// <summary>
            /// The base for every creature and summon. Its sphere has radius 0.4 and is centred 0.4
            /// up, so the bottom sits at the origin; it is on the Enemy layer, with Click as its
            /// main key.
            /// </summary>
            static GameObject Body(string name, params Type[] types)
            {
                GameObject go = Content.Prefab(name, new[] { typeof(SphereCollider), typeof(Rigidbody), typeof(Interactable) }.Concat(types).ToArray());
                go.layer = LayerMask.NameToLayer("Enemy");
                var sphere = go.GetComponent<SphereCollider>();
                sphere.radius = 0.4f;
                sphere.center = new Vector3(0, 0.4f, 0);
                go.GetComponent<Interactable>().keyInteract = "Click";
                return go;
            }

            /// <summary>A creature that takes hits and drops its loot.</summary>
            static EnemyHealth Creature(string name, float health, ItemInfo loot, params Type[] types)
            {
                // Body's type list is these three plus the caller's types, so callers add only
                // their own behaviour.
                GameObject go = Body(name, new[] { typeof(MatTintColor), typeof(CreatureProperties), typeof(EnemyHealth) }.Concat(types).ToArray());
                var enemy = go.GetComponent<EnemyHealth>();
                enemy.criatureName = name;
                enemy.health = health;
                // A single drop group that spawns 1 to 2 of the loot.
                enemy.itemPoolGroups = new[] { new EnemyHealth.ItemDropGroup { quantityToSpawn = new Vector2(1, 2), itemPool = new[] { new EnemyHealth.ItemDrop { itemInfo = loot } } } };
                enemy.creatureProperties = go.GetComponent<CreatureProperties>();
                enemy.interactable = go.GetComponent<Interactable>();
                enemy.sphereCollider = go.GetComponent<SphereCollider>();
                enemy.matTintColor = go.GetComponent<MatTintColor>();
                // The sprite is a plain child. Its renderer is the one MatTintColor tints, and it
                // gets a fresh material.
                var sprite = new GameObject("Sprite", typeof(SpriteRenderer));
                sprite.transform.SetParent(go.transform, false);
                enemy.spriteGroup = sprite.transform;
                enemy.matTintColor.spriteRenderer = new[] { sprite.GetComponent<SpriteRenderer>() };
                sprite.GetComponent<SpriteRenderer>().sharedMaterial = new Material((Shader)null);
                Wiring.WireTree(go);
                return enemy;
            }

            /// <summary>A ground creature: it wanders and is hit with a click.</summary>
            static EnemyHealth Animal(string name, float health, ItemInfo loot, params Type[] types)
            {
                EnemyHealth enemy = Creature(name, health, loot, new[] { typeof(Creature_Animal) }.Concat(types).ToArray());
                enemy.interactable.onInteractEvent.AddListener(enemy.DamageEnemy);
                var walk = enemy.GetComponent<Creature_Animal>();
                walk.groundMask = LayerMask.GetMask("Solid", "Floor", "Build");
                walk.minMaxWaitToIdle = new Vector2(0.5f, 2);
                walk.speed = 2;
                // checkGroundTrans is set after Creature has already wired the tree.
                walk.checkGroundTrans.localPosition = new Vector3(0, 0.1f, 0.3f);
                return enemy;
            }

            /// <summary>An animal's second action (interact) drops the item once its timer is done, the first after a second.</summary>
            static InteractDropItemTimer TimedDrop(EnemyHealth animal, ItemInfo item, string hint)
            {
                var drop = animal.GetComponent<InteractDropItemTimer>();
                (drop.itemInfo, drop.initialTimeToEnableDrop, drop.interactHint, drop.interactable) = (item, 1, hint, animal.interactable);
                animal.interactable.keyInteract2 = "Interact";
                animal.interactable.onInteract2Event.AddListener(drop.InteractDropItem);
                animal.interactable.onLookAtEvent.AddListener(drop.UpdateKeyTips);
                return drop;
            }

            /// <summary>A cow: hit it for meat, or milk it (interact) once its timer is done.</summary>
            public static EnemyHealth Cow
            {
                get
                {
                    if (cow == null)
                    {
                        // Cow, chicken and turtle each call Item(Meat, ...) and rewrite the same
                        // ItemInfo with the same name and type.
                        cow = Animal("Cow", 5, Item(Meat, "Meat", ItemInfo.ItemType.Consumable), typeof(InteractDropItemTimer));
                        // The captured cow item summons the cow prefab and can be cloned, offered
                        // in a cauldron and right-clicked.
                        ItemInfo item = cow.captureItemInfo = Item(CowItem, "Cow", ItemInfo.ItemType.Creature);
                        item.summonGO = cow.gameObject;
                        item.canBeCloned = item.canBeCauldronOffered = item.canRightClick = true;
                        item.onRightClickEvent.AddListener(item.Summon_Creature);
                        var milk = TimedDrop(cow, Item(Milk, "Milk", ItemInfo.ItemType.Consumable), "Milk");
                        milk.onInteractEvent.AddListener(milk.ACH_MilkACow);
                    }
                    return cow;
                }
            }

            /// <summary>A crab: caught by the crab trap, hit for crab meat.</summary>
            public static EnemyHealth Crab
            {
                get
                {
                    // A plain animal whose loot is the existing item at CrabMeat. That item is not
                    // renamed here.
                    if (crab == null) crab = Animal("Crab", 3, GameContent.Items[CrabMeat]);
                    return crab;
                }
            }

            /// <summary>A chicken: lays an egg when interacted with, the next after 60 to 180 s; its egg hatches a chicken in the incubator.</summary>
            public static EnemyHealth Chicken
            {
                get
                {
                    if (chicken == null)
                    {
                        chicken = Animal("Chicken", 3, Item(Meat, "Meat", ItemInfo.ItemType.Consumable), typeof(InteractDropItemTimer));
                        var egg = TimedDrop(chicken, Item(Egg, "Egg"), "Take egg");
                        // The egg points at the chicken prefab, gets a fresh material, and also
                        // serves as the chicken's capture item.
                        egg.itemInfo.eggAnimalGO = chicken.gameObject;
                        egg.itemInfo.eggMaterial = new Material((Shader)null);
                        chicken.captureItemInfo = egg.itemInfo;
                        egg.onInteractEvent.AddListener(egg.ACH_TakeEgg);
                    }
                    return chicken;
                }
            }

            /// <summary>A butterfly: flies about and is caught with the net (tool 5) for its item.</summary>
            public static Creature_Bug ButterflyBug
            {
                get
                {
                    if (butterfly == null)
                    {
                        ItemInfo item = Item(Butterfly, "Butterfly", ItemInfo.ItemType.Creature);
                        // Made as a Creature rather than an Animal, so a click captures it instead
                        // of damaging it.
                        EnemyHealth enemy = Creature("Butterfly", 1, item, typeof(Creature_Bug));
                        enemy.canCapture = true;
                        enemy.captureItemInfo = item;
                        butterfly = enemy.GetComponent<Creature_Bug>();
                        // No gravity and drag 2 let it hover, while ground checks still use the
                        // floor masks.
                        butterfly.GetComponent<Rigidbody>().useGravity = false;
                        butterfly.GetComponent<Rigidbody>().drag = 2;
                        butterfly.groundMask = LayerMask.GetMask("Solid", "Floor", "Build");
                        butterfly.speed = 50;
                        butterfly.rotSpeed = 5;
                        butterfly.minMaxWaitToIdle = new Vector2(0.5f, 2);
                        butterfly.bugItemInfo = item;
                        butterfly.interactable = enemy.interactable;
                        butterfly.interactable.onInteractEvent.AddListener(butterfly.CaptureBug);
                        butterfly.interactable.onLookAtEvent.AddListener(butterfly.UpdateKeyTips);

                        // The net item is made here beside the butterfly. Summons later gives it a
                        // workbench recipe.
                        ItemInfo net = Item(Net, "Net", ItemInfo.ItemType.Tool);
                        net.isTool = net.canEquip = true;
                        net.toolIndex = 5;
                        net.efficiency = 10;
                    }
                    return butterfly;
                }
            }

            /// <summary>A creature that hurts the player it touches and is hit with a click.</summary>
            static EnemyHealth Hostile(string name, float health, params Type[] types)
            {
                // Every hostile drops Goo.
                EnemyHealth enemy = Creature(name, health, Item(Goo, "Goo"), types);
                enemy.interactable.onInteractEvent.AddListener(enemy.DamageEnemy);
                var hit = new GameObject("HitPlayer", typeof(SphereCollider), typeof(HitDamagePlayer));
                hit.transform.SetParent(enemy.transform, false);
                hit.GetComponent<SphereCollider>().isTrigger = true;
                // The trigger has radius 0.6 against the body's 0.4 at the same centre, so it
                // reaches the player before the bodies meet.
                hit.GetComponent<SphereCollider>().radius = 0.6f;
                hit.GetComponent<SphereCollider>().center = new Vector3(0, 0.4f, 0);
                enemy.GetComponent<Rigidbody>().drag = 5;
                // types[0] must be the movement component, since its ResetRB runs on each hit.
                // This also means every hostile needs at least one type.
                Builds.On(enemy.onHitEvent, enemy.GetComponent(types[0]), "ResetRB");
                // Only hostiles that include the despawn component leave at day, 0.5 to 1.5 s
                // later.
                if (types.Contains(typeof(Creature_DeSpawnAtTime)))
                {
                    var despawn = enemy.GetComponent<Creature_DeSpawnAtTime>();
                    despawn.timeToDespawn = DayNightCycle.TimeOfDay.Day;
                    despawn.delayToDestroy = new Vector2(0.5f, 1.5f);
                }
                return enemy;
            }

            /// <summary>The wild creatures: by day cows, chickens, butterflies and turtles; by night also slimes, zombies and bats; zombies and bats leave at daybreak.</summary>
            public static void Wild()
            {
                if (wildMade) return;
                wildMade = true;
                turtle = Animal("Turtle", 8, Item(Meat, "Meat", ItemInfo.ItemType.Consumable), typeof(InteractWithTurtle));
                var shell = turtle.GetComponent<InteractWithTurtle>();
                shell.shellInfo = Item(Shell, "Shell");
                (shell.interactable, shell.enemyHealth, shell.creature_Animal) = (turtle.interactable, turtle, turtle.GetComponent<Creature_Animal>());
                turtle.interactable.keyInteract2 = "Interact";
                // The turtle's second interaction takes its shell.
                turtle.interactable.onInteract2Event.AddListener(shell.InteractDropItem);
                turtle.interactable.onLookAtEvent.AddListener(shell.UpdateKeyTips);
                turtle.onDeathEvent.AddListener(shell.ACH_KillTurtle);

                slime = Hostile("Slime", 3, typeof(Creature_Slime));
                slime.onDeathEvent.AddListener(slime.ACH_KillSlime);
                var jump = slime.GetComponent<Creature_Slime>();
                (jump.groundMask, jump.speed, jump.minMaxWaitToIdle) = (LayerMask.GetMask("Solid", "Floor", "Build"), 1500, new Vector2(1, 3));
                jump.checkGroundTrans.localPosition = new Vector3(0, 0.1f, 0.3f);
                zombie = Hostile("Zombie", 6, typeof(Creature_Zombie), typeof(Creature_DeSpawnAtTime));
                var walk = zombie.GetComponent<Creature_Zombie>();
                (walk.groundMask, walk.playerMask, walk.speed, walk.minMaxWaitToIdle) = (LayerMask.GetMask("Solid", "Floor", "Build"), LayerMask.GetMask("Player"), 1500, new Vector2(1, 3));
                walk.checkGroundTrans.localPosition = new Vector3(0, 0.1f, 0.3f);
                bat = Hostile("Bat", 2, typeof(Creature_Bat), typeof(Creature_DeSpawnAtTime));
                var fly = bat.GetComponent<Creature_Bat>();
                (fly.groundMask, fly.playerMask, fly.speed, fly.minMaxWaitToIdle, fly.interactable) = (LayerMask.GetMask("Solid", "Floor", "Build"), LayerMask.GetMask("Player"), 1500, new Vector2(1, 3), bat.interactable);
                // Bats fly, so their body has no gravity.
                bat.GetComponent<Rigidbody>().useGravity = false;

                Block block = Content.BiomeBlocks[0];
                // Reading Cow, Chicken and ButterflyBug makes them first if needed.
                GameObject[] day = { Cow.gameObject, Chicken.gameObject, ButterflyBug.gameObject, turtle.gameObject };
                block.creatureToSpawn = day.Select(c => new Block.Creature { itemPrefab = c }).ToArray();
                // The night list is the day list plus three hostiles, so the day creatures also
                // spawn at night.
                block.creatureToSpawnNight = day.Append(slime.gameObject).Append(zombie.gameObject).Append(bat.gameObject).Select(c => new Block.Creature { itemPrefab = c }).ToArray();
                // The isle's generator waits 4 to 20 s between creature spawns.
                GameContent.IsleParent.partGenerator.minMaxTimeToSpawnCreature = new Vector2(4, 20);
            }

            /// <summary>
            /// Each of these runs Wild first, so the four wild creatures are made on demand.
            /// </summary>
            public static EnemyHealth Turtle { get { Wild(); return turtle; } }
            public static EnemyHealth Slime { get { Wild(); return slime; } }
            public static EnemyHealth Zombie { get { Wild(); return zombie; } }
            public static EnemyHealth Bat { get { Wild(); return bat; } }
        }

        static partial void SetupCreatures(List<GameObject> objects, GameObject player)
        {
            // Wild reads Cow and Chicken, so the Meat and Egg items exist before the machines and
            // summons are made.
            Creatures.Wild();
            Creatures.Machines();
            // Enemy and Player bodies never collide. The HitPlayer child is made without its layer
            // being set, so it is not on the Enemy layer.
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"));
            Creatures.Weapons();
            Creatures.Summons();
            // Reading Dog makes the dog and its item.
            _ = Creatures.Dog;
            // Room for 64 creature kill counts.
            objects.Get<GameStats>().creaturesKilledInTotal = new int[64];
            var pets = objects.Get<UI_PetManager>();
            // The pet menu starts hidden, and its Stay and Follow buttons are kept as objects.
            pets.menuGO = Under<VerticalLayoutGroup>(pets.gameObject).gameObject;
            pets.menuGO.SetActive(false);
            pets.buttonGO_Stay = UiButton(pets.menuGO, "PetStay", pets.SetState_Stay).gameObject;
            pets.buttonGO_Follow = UiButton(pets.menuGO, "PetFollow", pets.SetState_Follow).gameObject;
            PetAI_Fly bird = objects.Get<PetAI_Fly>();
            // The scene's flying pet is fitted like a summon: the Enemy layer, a trigger and a
            // floating body with drag 5.
            bird.gameObject.layer = LayerMask.NameToLayer("Enemy");
            bird.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            var body = bird.gameObject.AddComponent<Rigidbody>();
            (body.useGravity, body.drag) = (false, 5);
            bird.gameObject.AddComponent<Animator>();
            var pet = bird.gameObject.AddComponent<Pet>();
            // It eats the items at the Seed and Berry indices.
            pet.compatibleFoods = new[] { GameContent.Items[Seed], GameContent.Items[Berry] };
            pet.onStayEvent.AddListener(bird.Action_Stay);
            pet.onFollowEvent.AddListener(bird.Action_Follow);
            bird.interactable = bird.gameObject.AddComponent<Interactable>();
            bird.interactable.keyInteract = "Click";
            bird.interactable.onInteractEvent.AddListener(bird.InteractWithPet);
            bird.interactable.onLookAtEvent.AddListener(bird.UpdateKeyTips);
            (bird.speed, bird.minMaxIdle, bird.groundMask, bird.itemDetectionMask) = (1500, new Vector2(1, 3), LayerMask.GetMask("Solid", "Floor", "Build"), LayerMask.GetMask("Solid", "Coin"));
        }
    }
}
