using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
    /// <summary>Creatures area (J15, J20, J21): creatures and their machines, pets and summons, weapons and projectiles.</summary>
    public static partial class GameScene
    {
        public static class Creatures
        {
            public const int Meat = 200, Butterfly = 201, Milk = 202, CowItem = 203, Soul = 204, Egg = 25, Net = 44, Bone = 63, ClonerFuel = 117;
            public const int Wand = 210, BombStaff = 211, SummonStaff = 212, SeedStaff = 213, TeleportStaff = 214, WorkerSummon = 215, DogItem = 216;
            static EnemyHealth cow, chicken;
            static Creature_Bug butterfly;
            static PetAI_MinionWorker worker;
            static Pet dog;
            static bool machinesMade, weaponsMade;

            /// <summary>The creature machines: cloner, cauldrons, incubator, slayer and trapper.</summary>
            public static void Machines()
            {
                if (machinesMade) return;
                machinesMade = true;
                Item(ClonerFuel, "Cloner Fuel");
                Item(Soul, "Soul");
                Item(Bone, "Bone");
                var cloner = Machine<Build_Cloner>("Cloner", "TryEnterItems", typeof(rotateCube));
                cloner.gardenItem.onPlacedEvent.AddListener(cloner.SetupWhenPlaced);
                var offerings = Machine<Build_CauldronOfferings>("CauldronOfferings", "TryEnterItems");
                offerings.boneInfo = GameContent.Items[Bone];
                offerings.minMaxBones = new Vector2(1, 3);
                var spirits = Machine<Build_CauldronSpirits>("CauldronSpirits", "TryEnterItem");
                spirits.boneInfo = GameContent.Items[Bone];
                spirits.soulInfo = GameContent.Items[Soul];
                Machine<Build_Incubator>("Incubator", "TakeOutItems");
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
                GameObject go = Content.Prefab(name + "Bullet", new[] { typeof(Rigidbody), typeof(ProjectileMovement), typeof(ProjectileMod_Destroy) }.Concat(mods).ToArray());
                var move = go.GetComponent<ProjectileMovement>();
                move.rb = go.GetComponent<Rigidbody>();
                var hit = new GameObject("Damage", typeof(SphereCollider), typeof(ProjectileDamage)).GetComponent<ProjectileDamage>();
                hit.transform.SetParent(go.transform, false);
                hit.coll = hit.GetComponent<SphereCollider>();
                hit.coll.isTrigger = true;
                hit.projectileMovementParent = move;
                hit.canTouch_Wall = wall;
                move.projectileDamage = hit;
                Wiring.WireTree(go);
                var particles = Content.Prefab(name + "Particles", typeof(ProjectileDustDestroy));
                var projectile = ScriptableObject.CreateInstance<ProjectileInfo>();
                projectile.projectileParticles = particles;
                projectile.projectileHitParticles = Content.Prefab(name + "Hit");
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
                item.onHotbarSelectEvent.AddListener(item.SetUpWeapon);
                item.onHotbarDeselectEvent.AddListener(item.ResetWeapon);
                item.onLeftClickEvent.AddListener(item.ShootWeapon);
                return go;
            }

            /// <summary>The wand's bolt hits props and creatures; the staffs' bolts explode, summon a creature, grow a tree or carry the player where they hit the ground.</summary>
            public static void Weapons()
            {
                if (weaponsMade) return;
                weaponsMade = true;
                GameObject wand = Weapon(Wand, "Wand", 2, false);
                wand.GetComponent<ProjectileMovement>().projectileDamage.onNoLifesEvent.AddListener(wand.GetComponent<ProjectileMod_Destroy>().DestroyProjectile);
                GameObject bomb = Weapon(BombStaff, "BombStaff", 10, true, typeof(ProjectileMod_Explosive));
                var explosive = bomb.GetComponent<ProjectileMod_Explosive>();
                explosive.projectileMovement = bomb.GetComponent<ProjectileMovement>();
                Wire(bomb, explosive.DoExplosion);
                GameObject summon = Weapon(SummonStaff, "SummonStaff", 0, true, typeof(ProjectileMod_Summon));
                summon.GetComponent<ProjectileMod_Summon>().solidMask = LayerMask.GetMask("Solid");
                summon.GetComponent<ProjectileMod_Summon>().projectileDamage = summon.GetComponent<ProjectileMovement>().projectileDamage;
                Wire(summon, summon.GetComponent<ProjectileMod_Summon>().SummonCreature);
                GameObject seed = Weapon(SeedStaff, "SeedStaff", 0, true, typeof(ProjectileMod_SpawnProp));
                var spawnProp = seed.GetComponent<ProjectileMod_SpawnProp>();
                spawnProp.solidMask = LayerMask.GetMask("Solid");
                spawnProp.projectileDamage = seed.GetComponent<ProjectileMovement>().projectileDamage;
                spawnProp.takeOutResource = Content.BiomeBlocks[0].propToSpawn[0].itemPrefabs[0];
                spawnProp.propConfig = spawnProp.takeOutResource.propConfig;
                Wire(seed, spawnProp.SummonProp);
                GameObject teleport = Weapon(TeleportStaff, "TeleportStaff", 0, true, typeof(ProjectileMod_TeleportMove));
                var move = teleport.GetComponent<ProjectileMod_TeleportMove>();
                move.rb = teleport.GetComponent<Rigidbody>();
                move.projectileMod_Destroy = teleport.GetComponent<ProjectileMod_Destroy>();
                teleport.GetComponent<ProjectileMovement>().projectileDamage.onWallCollEvent.AddListener(move.DoTeleportMove);
                ItemInfo staff = GameContent.Items[TeleportStaff];
                staff.weaponInfo.projectileInfo.gravityScale = 0.5f;
                staff.weaponInfo.projectileInfo.projectileSpeed = 5;
                staff.weaponInfo.projectileInfo.destroyAfterTime = 10;
                staff.onLeftClickEvent.RemoveListener(staff.ShootWeapon);
                staff.onLeftClickEvent.AddListener(staff.ShootWeapon_SetPlayerState_MovingBySpell);
            }

            /// <summary>A bolt that runs its modifier where it hits the ground, then breaks.</summary>
            static void Wire(GameObject bullet, UnityEngine.Events.UnityAction modifier)
            {
                var hit = bullet.GetComponent<ProjectileMovement>().projectileDamage;
                hit.onWallCollEvent.AddListener(modifier);
                hit.onWallCollEvent.AddListener(bullet.GetComponent<ProjectileMod_Destroy>().DestroyProjectile);
            }

            /// <summary>A summoned worker: it flies to props near the player and breaks them until its time runs out.</summary>
            public static PetAI_MinionWorker Worker
            {
                get
                {
                    if (worker == null)
                    {
                        worker = Body("Worker", typeof(Animator), typeof(CreatureProperties), typeof(SummonInfo), typeof(PetAI_MinionWorker)).GetComponent<PetAI_MinionWorker>();
                        worker.creatureProperties = worker.GetComponent<CreatureProperties>();
                        worker.summonInfo = worker.GetComponent<SummonInfo>();
                        worker.interactable = worker.GetComponent<Interactable>();
                        worker.interactable.onInteractEvent.AddListener(worker.DoKillByHand);
                        worker.summonInfo.onSaveGameEvent.AddListener(worker.SaveData);
                        worker.summonInfo.onLoadGameEvent.AddListener(worker.LoadData);
                        worker.GetComponent<Rigidbody>().drag = 5;
                        worker.GetComponent<SphereCollider>().isTrigger = true;
                        worker.speed = 3000;
                        worker.summonTimeAlive = worker.summonTimeAliveTotal = 20;
                        worker.minMaxIdle = new Vector2(0.5f, 1);
                        worker.groundMask = LayerMask.GetMask("Solid", "Floor", "Build");
                        worker.propDetectionMask = LayerMask.GetMask("Solid", "Interact");
                        worker.itemDetectionMask = LayerMask.GetMask("Solid", "Coin");
                        worker.skill_breakThings = true;
                        Wiring.WireTree(worker.gameObject);
                        ItemInfo item = Item(WorkerSummon, "Worker Summon", ItemInfo.ItemType.Summon);
                        item.summonGO = worker.gameObject;
                        item.canRightClick = true;
                        item.onRightClickEvent.AddListener(item.Summon);
                    }
                    return worker;
                }
            }

            /// <summary>A dog: it follows the player, or stays when told to in its menu.</summary>
            public static Pet Dog
            {
                get
                {
                    if (dog == null)
                    {
                        dog = Body("Dog", typeof(Animator), typeof(CreatureProperties), typeof(Pet), typeof(PetAI_Walk)).GetComponent<Pet>();
                        var walk = dog.GetComponent<PetAI_Walk>();
                        walk.groundMask = LayerMask.GetMask("Solid", "Floor", "Build");
                        walk.speed = 3000;
                        dog.GetComponent<Rigidbody>().drag = 5;
                        dog.onStayEvent.AddListener(() => walk.enabled = false);
                        dog.onFollowEvent.AddListener(() => walk.enabled = true);
                        dog.GetComponent<Interactable>().onInteractEvent.AddListener(dog.OpenMenu);
                        Wiring.WireTree(dog.gameObject);
                        walk.checkGroundTrans.localPosition = new Vector3(0, 0.1f, 0.3f);
                        ItemInfo item = Item(DogItem, "Dog", ItemInfo.ItemType.Pet);
                        item.summonGO = dog.gameObject;
                        item.canRightClick = true;
                        item.onRightClickEvent.AddListener(item.Summon_Creature);
                    }
                    return dog;
                }
            }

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
                GameObject go = Body(name, new[] { typeof(MatTintColor), typeof(CreatureProperties), typeof(EnemyHealth) }.Concat(types).ToArray());
                var enemy = go.GetComponent<EnemyHealth>();
                enemy.criatureName = name;
                enemy.health = health;
                enemy.itemPoolGroups = new[] { new EnemyHealth.ItemDropGroup { quantityToSpawn = new Vector2(1, 2), itemPool = new[] { new EnemyHealth.ItemDrop { itemInfo = loot } } } };
                enemy.creatureProperties = go.GetComponent<CreatureProperties>();
                enemy.interactable = go.GetComponent<Interactable>();
                enemy.sphereCollider = go.GetComponent<SphereCollider>();
                enemy.matTintColor = go.GetComponent<MatTintColor>();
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
                walk.checkGroundTrans.localPosition = new Vector3(0, 0.1f, 0.3f);
                return enemy;
            }

            /// <summary>A cow: hit it for meat, or milk it (interact) once its timer is done.</summary>
            public static EnemyHealth Cow
            {
                get
                {
                    if (cow == null)
                    {
                        cow = Animal("Cow", 5, Item(Meat, "Meat", ItemInfo.ItemType.Consumable), typeof(InteractDropItemTimer));
                        ItemInfo item = cow.captureItemInfo = Item(CowItem, "Cow", ItemInfo.ItemType.Creature);
                        item.summonGO = cow.gameObject;
                        item.canBeCloned = item.canBeCauldronOffered = item.canRightClick = true;
                        item.onRightClickEvent.AddListener(item.Summon_Creature);
                        var milk = cow.GetComponent<InteractDropItemTimer>();
                        milk.itemInfo = Item(Milk, "Milk", ItemInfo.ItemType.Consumable);
                        milk.initialTimeToEnableDrop = 1;
                        milk.interactHint = "Milk";
                        milk.interactable = cow.interactable;
                        cow.interactable.keyInteract2 = "Interact";
                        cow.interactable.onInteract2Event.AddListener(milk.InteractDropItem);
                    }
                    return cow;
                }
            }

            /// <summary>A chicken: lays an egg when interacted with; its egg hatches a chicken in the incubator.</summary>
            public static EnemyHealth Chicken
            {
                get
                {
                    if (chicken == null)
                    {
                        chicken = Animal("Chicken", 3, Item(Meat, "Meat", ItemInfo.ItemType.Consumable), typeof(InteractDropItem));
                        var egg = chicken.GetComponent<InteractDropItem>();
                        egg.itemInfo = Item(Egg, "Egg");
                        egg.itemInfo.eggAnimalGO = chicken.gameObject;
                        egg.itemInfo.eggMaterial = new Material((Shader)null);
                        chicken.captureItemInfo = egg.itemInfo;
                        egg.interactHint = "Take egg";
                        egg.interactable = chicken.interactable;
                        chicken.interactable.keyInteract2 = "Interact";
                        chicken.interactable.onInteract2Event.AddListener(egg.TryInteractDropItem);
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
                        EnemyHealth enemy = Creature("Butterfly", 1, item, typeof(Creature_Bug));
                        enemy.canCapture = true;
                        enemy.captureItemInfo = item;
                        butterfly = enemy.GetComponent<Creature_Bug>();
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

                        ItemInfo net = Item(Net, "Net", ItemInfo.ItemType.Tool);
                        net.isTool = net.canEquip = true;
                        net.toolIndex = 5;
                        net.efficiency = 10;

                        Block block = Content.BiomeBlocks[0];
                        block.creatureToSpawn = block.creatureToSpawnNight = new[] { new Block.Creature { itemPrefab = Cow.gameObject }, new Block.Creature { itemPrefab = Chicken.gameObject }, new Block.Creature { itemPrefab = butterfly.gameObject } };
                        GameContent.IsleParent.partGenerator.minMaxTimeToSpawnCreature = new Vector2(4, 20);
                    }
                    return butterfly;
                }
            }
        }

        static partial void SetupCreatures(List<GameObject> objects, GameObject player)
        {
            _ = Creatures.ButterflyBug;
            Creatures.Machines();
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Player"));
            Creatures.Weapons();
            _ = Creatures.Worker;
            _ = Creatures.Dog;
            objects.Get<GameStats>().creaturesKilledInTotal = new int[64];
        }
    }
}
