/*
 * Drives the island game through whole-scene scenarios. Each test starts a new game through Start,
 * spawns creatures or places builds on the current island, advances simulated time with Host.Run,
 * and then checks health, credits, inventory and child counts. Spawn and Place parent what they
 * create under the island's creature and build transforms, so later child counts and lookups
 * include it. Hold puts an item in the player's hand before an interaction. Got counts an item
 * both in the inventory and as drops lying in the world, because rewards can end up in either
 * place. Order matters: time must pass after a spawn or interaction before its effect can be
 * asserted, and assertions pass Errors so that any logged engine errors show up on failure.
 */
using System.Linq;
using Start;
using TelviVel.FirstPersonController;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CreatureTests
    {
        /// <summary>
        /// Begins a fresh game, calls ToggleChill_On on the HoldClickModeAtStart object, sets
        /// save_creditsNumber to -1, and returns the island the player is on. Every test calls this
        /// first, so the singletons used below are live.
        /// </summary>
        static IsleParentGenerator Start()
        {
            NewGame.Start();
            Object.FindObjectOfType<HoldClickModeAtStart>().ToggleChill_On();
            PauseUI.instance.save_creditsNumber = -1;
            return IslandsManager.instance.currIsleParentGenerator;
        }

        /// <summary>
        /// Clones the prefab's GameObject two units in front of the player and reparents it under
        /// creaturesInIsland, so island-wide queries and childCount see it. Returns the requested
        /// component, which is null if the prefab lacks one.
        /// </summary>
        static T Spawn<T>(Component prefab, IsleParentGenerator isle) where T : Component
        {
            GameObject go = Object.Instantiate(prefab.gameObject, PlayerGarden.instance.transform.position + PlayerGarden.instance.transform.forward * 2, Quaternion.identity);
            go.transform.SetParent(isle.creaturesInIsland);
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Finds the build whose Identifier matches (First throws if none does). It clones the
        /// build's prefabToPlace two units above block 4 of the first generator, shifted by offset,
        /// parents it under buildsInIsland, and calls PlaceItemToWorld so the island registers it.
        /// Different offsets keep several builds from overlapping.
        /// </summary>
        static T Place<T>(string build, IsleParentGenerator isle, Vector3 offset) where T : Component
        {
            GardenItemInfo info = Builds.Parts.First(p => p.GetGeneralSettings.Identifier == build).GetGeneralSettings.gardenItemInfo;
            GameObject go = Object.Instantiate(info.prefabToPlace, isle.isleGenerators[0].blocks[4].transform.position + Vector3.up * 2 + offset, Quaternion.identity);
            go.transform.SetParent(isle.buildsInIsland);
            go.GetComponent<GardenItem>().PlaceItemToWorld(isle);
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Adds quantity of the item, equips it and taps key 1 so it is the item in hand. Extra
        /// held items are unequipped first; ToList copies the list because UnequipItem changes it
        /// while the loop runs. The 0.1 s runs let each change settle before the next step.
        /// </summary>
        static void Hold(int item, int quantity)
        {
            ItemInfo info = ItemList.instance.itemList[item];
            Host.Run(0.1f);
            foreach (ItemInfo other in ToolsManager.instance.extraItemsInHand.ToList()) InventoryManager.instance.UnequipItem(other);
            InventoryManager.instance.AddItemToInv(info, quantity, false);
            InventoryManager.instance.EquipItemFromScript(info);
            Host.Run(0.1f);
            Host.Tap(KeyCode.Alpha1);
            Host.Run(0.1f);
        }

        /// <summary>
        /// Inventory stock plus the quantity of every matching ItemPrefab in the scene, skipping
        /// prefabs with no itemInfo, so drops that nobody has picked up still count.
        /// </summary>
        static int Got(int item) => InventoryManager.instance.itemsInInv[item] + Object.FindObjectsOfType<ItemPrefab>().Where(i => i.itemInfo != null && i.itemInfo.itemID == item).Sum(i => i.quantity);

        /// <summary>
        /// Every error the engine has logged so far, one per line, used as the message for
        /// assertions.
        /// </summary>
        static string Errors => string.Join("\n", Engine.errors);

        /// <summary>
        /// Animals spawn and roam, and a cow is milked and killed for credits, meat and milk. A bug
        /// needs a net to be caught, and a turtle dies for a shell. At night each hostile must take
        /// exactly 10 health, and daylight removes the zombie and the bat but not the slime.
        /// </summary>
        [Fact]
        public void CreaturesSpawnWanderAreKilledCapturedMilkedAndRobbedAndHostilesHurtThePlayerByNight()
        {
            IsleParentGenerator isle = Start();
            isle.expansionLevel = 1; // the first island gets creatures once expanded
            // Twenty seconds lets the expanded island populate; if no animal appears, the failure
            // shows the error log.
            Host.Run(20f);
            Creature_Animal[] animals = isle.creaturesInIsland.GetComponentsInChildren<Creature_Animal>();
            Assert.True(animals.Length > 0, Errors);
            Vector3[] before = animals.Select(a => a.transform.position).ToArray();
            Host.Run(10f);
            // At least one animal must have moved in ten seconds. The null check skips animals
            // destroyed in the meantime, and IndexOf maps each survivor back to its own starting
            // position.
            Assert.Contains(animals, a => a != null && a.transform.position != before[System.Array.IndexOf(animals, a)]);

            var cow = Spawn<EnemyHealth>(GameScene.Creatures.Cow, isle);
            Host.Run(1.5f);
            // The secondary interaction comes before any hit and accounts for the single Milk
            // asserted below. One primary hit then leaves currHealth at 4.
            cow.interactable.Interact2();
            cow.interactable.Interact();
            Assert.Equal(4, cow.currHealth);
            // Credits are read after the first hit, so the +8 below comes only from the four hits
            // that kill the cow.
            int credits = PlayerGarden.instance.credits;
            for (int i = 0; i < 4; i++) cow.interactable.Interact();
            Host.Run(3f);
            // Unity's overloaded == makes a destroyed component equal null; this is how every kill
            // and capture in these tests is detected.
            Assert.True(cow == null);
            Assert.Equal(credits + 8, PlayerGarden.instance.credits);
            Assert.True(Got(GameScene.Creatures.Meat) >= 1, Errors);
            Assert.Equal(1, Got(GameScene.Creatures.Milk));

            var bug = Spawn<Creature_Bug>(GameScene.Creatures.ButterflyBug, isle);
            Host.Run(0.1f);
            // With no net in hand, interacting leaves the bug alive.
            bug.interactable.Interact();
            Host.Run(0.1f);
            Assert.True(bug != null);
            // With one net held, the same interaction removes the bug and adds exactly one
            // Butterfly to the inventory.
            Hold(GameScene.Creatures.Net, 1);
            bug.interactable.Interact();
            Host.Run(0.1f);
            Assert.True(bug == null);
            Assert.Equal(1, InventoryManager.instance.itemsInInv[GameScene.Creatures.Butterfly]);

            var turtle = Spawn<EnemyHealth>(GameScene.Creatures.Turtle, isle);
            Host.Run(0.5f);
            turtle.interactable.Interact2();
            Assert.Equal(5, turtle.health);
            Host.Run(2.5f);
            // Within 2.5 s of the secondary interaction the turtle must be gone and exactly one
            // Shell gained, on the ground or in the inventory.
            Assert.True(turtle == null && Got(GameScene.Creatures.Shell) == 1, Errors);

            // Sets the stage for the night checks. The player stands on block 4, the generators
            // are disabled, structures are hidden, and every creature, prop and dropped item is
            // destroyed, so only the hostile under test is near the player.
            Transform player = PlayerGarden.instance.transform;
            player.position = isle.isleGenerators[0].blocks[4].transform.position + Vector3.up * 2;
            foreach (IsleGenerator part in isle.isleGenerators) part.enabled = false;
            isle.structuresInIslandParent.gameObject.SetActive(false);
            foreach (Transform wild in isle.creaturesInIsland.Cast<Transform>().Concat(isle.propsInIslandParent.Cast<Transform>()).Concat(Object.FindObjectsOfType<ItemPrefab>().Select(i => i.transform)))
                Object.Destroy(wild.gameObject);
            // Time 0.9 is the night setting for the hostile checks; 0.5 further down is the day
            // setting.
            DayNightCycle.instance.time = 0.9f;
            EnemyHealth[] hostiles = { GameScene.Creatures.Zombie, GameScene.Creatures.Slime, GameScene.Creatures.Bat };
            foreach (EnemyHealth kind in hostiles)
            {
                float health = PlayerGarden.instance.statCurrHealth;
                EnemyHealth hostile = Spawn<EnemyHealth>(kind, isle);
                hostile.transform.position = player.position + player.right * 1.8f;
                // Polls in 0.25 s steps for up to 5 s and stops at the first change in health. The
                // assertion then requires a drop of exactly 10, naming the hostile in the message.
                for (int i = 0; i < 20 && PlayerGarden.instance.statCurrHealth == health; i++) Host.Run(0.25f);
                Assert.True(PlayerGarden.instance.statCurrHealth == health - 10, kind.name + Errors);
                Object.Destroy(hostile.gameObject);
            }
            // One of each hostile is spawned again in the same order, Zombie, Slime, Bat, so
            // indexes 0 and 2 must vanish by day while index 1 stays.
            hostiles = hostiles.Select(kind => Spawn<EnemyHealth>(kind, isle)).ToArray();
            DayNightCycle.instance.time = 0.5f;
            Host.Run(2f);
            Assert.True(hostiles[0] == null && hostiles[1] != null && hostiles[2] == null);
        }

        /// <summary>
        /// A shiny cow pays 15 times the normal 8-credit kill (120), and a shiny tree pays 10 times
        /// 5 credits (50), with no upgrade bought.
        /// </summary>
        [Fact]
        public void ShinyCreaturesAndPropsPayWithoutUpgrade30()
        {
            IsleParentGenerator isle = Start();
            var cow = Spawn<EnemyHealth>(GameScene.Creatures.Cow, isle);
            Host.Run(1.5f);
            cow.ConvertToShiny(null, isle.isleGenerators[0].shinyParticlesGO);
            int credits = PlayerGarden.instance.credits;
            // Hits up to 60 times, 0.05 s apart, and stops once the cow is destroyed instead of
            // assuming a number of hits.
            for (int i = 0; i < 60 && cow != null; i++) { cow.interactable.Interact(); Host.Run(0.05f); }
            Assert.True(cow == null, Errors);
            Assert.Equal(credits + 8 * 15, PlayerGarden.instance.credits);

            TakeOutResource tree = Object.FindObjectsOfType<TakeOutResource>().First(prop => prop.propName == "Tree");
            tree.ConvertToShiny(null, isle.isleGenerators[0].shinyParticlesGO);
            credits = PlayerGarden.instance.credits;
            // Credits are checked with no time passing, so this single call with 1000 must pay out
            // at once.
            tree.TryTakeOut_General(1000f, true);
            Assert.Equal(credits + 5 * 10, PlayerGarden.instance.credits);
        }

        /// <summary>
        /// Each creature machine is placed at its own offset around block 4 and its output is
        /// checked. The incubator hatches an egg, the cloner turns one cow plus two fuel into two
        /// new creatures, the cauldrons turn cows into items, and the slayer and trapper deal with
        /// cows placed beside them.
        /// </summary>
        [Fact]
        public void CreatureMachinesHatchCloneOfferSlayAndTrap()
        {
            IsleParentGenerator isle = Start();
            // save_maxCreatures is set to -1 and the wild creatures are removed, so the childCount
            // checks below count only what the machines produce.
            PauseUI.instance.save_maxCreatures = -1;
            foreach (Transform wild in isle.creaturesInIsland) Object.Destroy(wild.gameObject);
            var incubator = Place<Build_Incubator>("Incubator", isle, new Vector3(-6, 0, -6));
            Hold(GameScene.Creatures.Egg, 1);
            // The first interaction loads the held egg. After 2.5 s the second one takes out what
            // hatched, leaving one child and no eggs.
            incubator.interactable.Interact();
            Host.Run(2.5f);
            incubator.interactable.Interact();
            Assert.Equal(1, isle.creaturesInIsland.childCount);
            Assert.Equal(0, InventoryManager.instance.itemsInInv[GameScene.Creatures.Egg]);

            var cloner = Place<Build_Cloner>("Cloner", isle, new Vector3(6, 0, -6));
            Hold(GameScene.Creatures.CowItem, 1);
            cloner.interactable.Interact();
            Hold(GameScene.Creatures.ClonerFuel, 2);
            cloner.interactable.Interact();
            Host.Run(5f);
            // The creature count goes from 1 (the hatched one) to 3, and both fuel units are used
            // up.
            Assert.Equal(3, isle.creaturesInIsland.childCount);
            Assert.Equal(0, InventoryManager.instance.itemsInInv[GameScene.Creatures.ClonerFuel]);

            var offerings = Place<Build_CauldronOfferings>("CauldronOfferings", isle, new Vector3(-6, 0, 6));
            Hold(GameScene.Creatures.CowItem, 1);
            offerings.interactable.Interact();
            var spirits = Place<Build_CauldronSpirits>("CauldronSpirits", isle, new Vector3(6, 0, 6));
            Hold(GameScene.Creatures.CowItem, 1);
            spirits.interactable.Interact();
            Host.Run(2.5f);
            // Each cauldron takes one cow. Together they must give at least 2 bones, at least 1
            // meat and exactly 2 souls, counted on the ground and in the inventory.
            Assert.True(Got(GameScene.Creatures.Bone) >= 2 && Got(GameScene.Creatures.Meat) >= 1 && Got(GameScene.Creatures.Soul) == 2, Errors);

            // Clears the island again so the slayer and the trapper each see only the cow placed
            // one unit to their right.
            foreach (Transform creature in isle.creaturesInIsland) Object.Destroy(creature.gameObject);
            var slayer = Place<Build_SlayerManual>("SlayerManual", isle, Vector3.zero);
            var trapper = Place<Build_Trapper>("Trapper", isle, new Vector3(0, 0, 12));
            slayer.interactable.Interact();
            var slain = Spawn<EnemyHealth>(GameScene.Creatures.Cow, isle);
            slain.transform.position = slayer.transform.position + Vector3.right;
            var trapped = Spawn<EnemyHealth>(GameScene.Creatures.Cow, isle);
            trapped.transform.position = trapper.transform.position + Vector3.right;
            int credits = PlayerGarden.instance.credits;
            Host.Run(3f);
            Assert.True(slain == null && trapped == null, Errors);
            // Only the slain cow pays the 8 credits. The trapped cow comes back as a CowItem, and
            // one kill leaves the slayer with energy 9.
            Assert.Equal(credits + 8, PlayerGarden.instance.credits);
            Assert.Equal(9, slayer.energy);
            Assert.True(Got(GameScene.Creatures.CowItem) >= 1, Errors);
        }

        /// <summary>
        /// A spirit cauldron that already holds a cow swaps in the dog and returns the cow to the
        /// inventory.
        /// </summary>
        [Fact]
        public void ASpiritCauldronGivenAnotherCreatureGivesBackTheOneInside()
        {
            IsleParentGenerator isle = Start();
            ItemInfo dog = ItemList.instance.itemList[GameScene.Creatures.DogItem];
            // canBeCloned is changed on the shared ItemList entry, so the finally block resets it
            // even when an assertion throws; otherwise the change would leak into later tests.
            dog.canBeCloned = true;
            try
            {
                var spirits = Place<Build_CauldronSpirits>("CauldronSpirits", isle, Vector3.zero);
                Hold(GameScene.Creatures.CowItem, 1);
                spirits.interactable.Interact();
                Hold(GameScene.Creatures.DogItem, 1);
                spirits.interactable.Interact();
                Assert.Equal((dog, 1), (spirits.itemInBuild, spirits.currQuantity));
                Assert.Equal(1, InventoryManager.instance.itemsInInv[GameScene.Creatures.CowItem]);
            }
            finally
            {
                dog.canBeCloned = false;
            }
        }

        /// <summary>
        /// Fires a weapon without going through the hotbar. It raises the item's select, left-click
        /// and deselect events in that order, so the shot uses whatever camera angle the test has
        /// just set.
        /// </summary>
        static void Shoot(int weapon)
        {
            ItemInfo item = ItemList.instance.itemList[weapon];
            item.onHotbarSelectEvent.Invoke();
            item.onLeftClickEvent.Invoke();
            item.onHotbarDeselectEvent.Invoke();
        }

        /// <summary>
        /// Wand bolts fly at speed 10 along the camera and hit a cow or a tree, and the bomb,
        /// summon, seed, beetle and teleport staffs do their own things. A placed turret kills a
        /// cow and leaves one black hole.
        /// </summary>
        [Fact]
        public void WeaponShotsMoveHitAndRunTheirModifiersAndATurretFiresBlackHoles()
        {
            IsleParentGenerator isle = Start();
            // Clones the first prop of the first biome block to serve as a target tree. Generators
            // are then disabled and every other creature and prop is destroyed.
            TakeOutResource tree = Object.Instantiate(Content.BiomeBlocks[0].propToSpawn[0].itemPrefabs[0], isle.propsInIslandParent);
            foreach (IsleGenerator part in isle.isleGenerators) part.enabled = false;
            foreach (Transform wild in isle.creaturesInIsland.Cast<Transform>().Concat(isle.propsInIslandParent.Cast<Transform>()))
                if (wild != tree.transform) Object.Destroy(wild.gameObject);
            Transform player = PlayerGarden.instance.transform;
            // Drops the player above the highest block and waits for them to land. feet is their
            // resting spot, and every placement below is measured from it.
            player.position = isle.isleGenerators[0].blocks.OrderBy(b => b.transform.position.y).Last().transform.position + Vector3.up * 2;
            Host.Run(0.5f);
            Vector3 feet = player.position;
            // Shots leave from the player's view: looking down, they meet the ground a step ahead.
            CameraController.instance.currentAngleX = 60;
            CameraController.instance.AddCameraPitch(0);
            // The tree is put behind the player and the cow 0.8 ahead. The cow's Creature_Animal
            // is disabled so it stays in the line of fire.
            tree.transform.position = feet - player.forward * 3;
            var cow = Spawn<EnemyHealth>(GameScene.Creatures.Cow, isle);
            cow.transform.position = feet + player.forward * 0.8f;
            cow.GetComponent<Creature_Animal>().enabled = false;
            Host.Run(0.5f);
            Shoot(GameScene.Creatures.Wand);
            // Single also asserts that the wand made exactly one projectile.
            ProjectileMovement bolt = Object.FindObjectsOfType<ProjectileMovement>().Single();
            Assert.Equal(Camera.main.transform.forward * 10, bolt.rb.velocity);
            Host.Run(0.5f);
            Assert.True(bolt == null);
            // Half a second later the bolt has hit and been destroyed, and the cow is down to 3.
            Assert.Equal(3, cow.currHealth);

            // The cow is moved 3 to the side and the tree put one step ahead, so the same shot now
            // lowers the tree to 3.
            tree.transform.position = feet + player.forward;
            cow.transform.position += player.right * 3;
            Shoot(GameScene.Creatures.Wand);
            Host.Run(0.6f);
            Assert.Equal(3, tree.currHealth);

            tree.transform.position = feet - player.forward * 3;
            // With the tree back behind the player, the bomb staff takes the cow from 3 to 1.
            Shoot(GameScene.Creatures.BombStaff);
            Host.Run(0.2f);
            Assert.Equal(1, cow.currHealth);
            Shoot(GameScene.Creatures.SummonStaff);
            Host.Run(0.2f);
            // The summon staff must add a creature other than the cow within 1 unit of feet.
            Assert.Contains(isle.creaturesInIsland.GetComponentsInChildren<EnemyHealth>(), c => c != cow && Vector3.Distance(c.transform.position, feet) < 1);
            // A prop grows clear of the player, so the seed is shot a few steps ahead.
            CameraController.instance.currentAngleX = 30;
            CameraController.instance.AddCameraPitch(0);
            // Props are recorded before the seed shot, so Except leaves only the newly grown prop,
            // which must stand within 4 of feet.
            var grown = isle.propsInIslandParent.GetComponentsInChildren<TakeOutResource>();
            Shoot(GameScene.Creatures.SeedStaff);
            Host.Run(0.2f);
            Assert.Contains(isle.propsInIslandParent.GetComponentsInChildren<TakeOutResource>().Except(grown), p => Vector3.Distance(p.transform.position, feet) < 4);
            Shoot(GameScene.Creatures.BeetleStaff);
            Host.Run(0.3f);
            PetAI_SandBeattle beetle = Object.FindObjectOfType<PetAI_SandBeattle>();
            Assert.NotNull(beetle);
            // The turret sits above block 4 with the cow 1.5 in front of it. Within 2.5 s the cow
            // must be dead and exactly one black hole effect must exist.
            var turret = Place<Weapon>("Turret", isle, Vector3.zero);
            cow.transform.position = turret.transform.position + player.forward * 1.5f;
            Host.Run(2.5f);
            Assert.True(cow == null && Object.FindObjectsOfType<WeaponEffect_BlackHole>().Length == 1, Errors);

            // Fired level from the corner, across the island.
            CameraController.instance.currentAngleX = 0;
            CameraController.instance.currentAngleY = -90;
            CameraController.instance.AddCameraPitch(0);
            Vector3 start = player.position;
            Shoot(GameScene.Creatures.TeleportStaff);
            Host.Run(5f);
            // The teleport shot must carry the player more than 2 units within 5 s, and by then
            // the beetle from the beetle staff must be gone.
            Assert.True(Vector3.Distance(start, player.position) > 2, Errors);
            Assert.True(beetle == null);
        }

        /// <summary>
        /// A dog follows, then stays on command. A flying first pet follows, perches, and eats a
        /// seed. Worker summons are capped, fell a tree and expire, and crafter and slayer summons
        /// speed up a craft and kill a cow.
        /// </summary>
        [Fact]
        public void PetsFollowAndStaySummonsAreCappedWorkFightAndExpire()
        {
            IsleParentGenerator isle = Start();
            Transform player = PlayerGarden.instance.transform;
            player.position = isle.isleGenerators[0].blocks[4].transform.position + Vector3.up * 2;
            isle.structuresInIslandParent.gameObject.SetActive(false);
            // Keeps the first prop as a work target and removes every other creature and prop.
            TakeOutResource tree = isle.propsInIslandParent.GetComponentsInChildren<TakeOutResource>().First();
            foreach (Transform wild in isle.creaturesInIsland.Cast<Transform>().Concat(isle.propsInIslandParent.Cast<Transform>()))
                if (wild != tree.transform) Object.Destroy(wild.gameObject);
            tree.transform.position = player.position - player.forward * 3;
            Host.Run(0.2f);
            InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[GameScene.Creatures.DogItem], 1, false);
            // Using the dog item places exactly one Pet. After the player steps 2.5 forward, it
            // must move at least 0.3 and end up within 2.2 of them.
            ItemList.instance.itemList[GameScene.Creatures.DogItem].onRightClickEvent.Invoke();
            Pet dog = isle.creaturesInIsland.GetComponentsInChildren<Pet>().Single();
            Host.Run(0.5f);
            Vector3 sat = dog.transform.position;
            player.position += player.forward * 2.5f;
            Host.Run(3f);
            Assert.True(Vector3.Distance(sat, dog.transform.position) > 0.3f && Vector3.Distance(dog.transform.position, player.position) < 2.2f, Errors);
            dog.GetComponent<Interactable>().Interact();
            // The interaction opens the pet menu and Stay is chosen; the dog must then stay within
            // 0.5 of its spot while the player walks back.
            UI_PetManager.instance.SetState_Stay();
            Vector3 stayed = dog.transform.position;
            player.position -= player.forward * 2.5f;
            Host.Run(2f);
            Assert.True(dog.stay && Vector3.Distance(stayed, dog.transform.position) < 0.5f);

            // Adding this note id and refreshing makes PetManager create firstPet, which must come
            // within 4 of the player in 2 s.
            BottlesManager.instance.notesAlreadyInInv.Add(153);
            PetManager.instance.UpdateFirstPetState();
            PetAI_Fly bird = PetManager.instance.firstPet;
            Host.Run(2f);
            Assert.True(Vector3.Distance(bird.transform.position, player.position) < 4, Errors);
            // The first interaction makes the bird stay. After it lands, it must keep its exact
            // perch while the player moves 4 away, and the next interaction sends it back to
            // follow.
            bird.interactable.Interact();
            Host.Run(1f);
            Vector3 perch = bird.transform.position;
            player.position += player.forward * 4;
            Host.Run(1f);
            Assert.True(bird.GetComponent<Pet>().stay && bird.landed && bird.transform.position == perch);
            bird.interactable.Interact();
            Host.Run(2f);
            Assert.True(Vector3.Distance(bird.transform.position, player.position) < 4);
            Hold(GameScene.Seed, 2);
            // Interacting while holding two seeds takes exactly one.
            bird.interactable.Interact();
            Assert.Equal(1, InventoryManager.instance.itemsInInv[GameScene.Seed]);
            player.position -= player.forward * 4;

            ItemInfo summon = ItemList.instance.itemList[GameScene.Creatures.WorkerSummon];
            InventoryManager.instance.AddItemToInv(summon, 7, false);
            // Seven summons in stock and six uses give only 5 in the world, so the cap is 5.
            // Setting skill tier 43 to 1 lets a sixth through, and 7 − 6 = 1 left shows the
            // refused use spent nothing.
            for (int i = 0; i < 6; i++) summon.onRightClickEvent.Invoke();
            Assert.Equal(5, SummonsManager.instance.summonsInWorld.Count);
            UpgradesData.instance.skillsTiers[43] = 1;
            summon.onRightClickEvent.Invoke();
            Assert.Equal(6, SummonsManager.instance.summonsInWorld.Count);
            Assert.Equal(1, InventoryManager.instance.itemsInInv[GameScene.Creatures.WorkerSummon]);
            tree.transform.position = player.position + player.forward * 3 + Vector3.up * 0.5f;
            Host.Run(5f);
            // The tree is moved 3 ahead of the player. Within 5 s the workers must damage or fell
            // it, and by 21 s all of them must have expired, out of the manager's list and the
            // scene.
            Assert.True(tree == null || tree.currHealth < tree.health, Errors);
            Host.Run(16f);
            Assert.Empty(SummonsManager.instance.summonsInWorld);
            Assert.Empty(Object.FindObjectsOfType<PetAI_MinionWorker>());

            foreach (int helper in new[] { GameScene.Creatures.CrafterSummon, GameScene.Creatures.SlayerSummon })
            {
                InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[helper], 1, false);
                ItemList.instance.itemList[helper].onRightClickEvent.Invoke();
            }
            // A crafter and a slayer summon are placed; the player then moves 5 ahead.
            player.position += player.forward * 5; // the summons take off to follow
            // Ten of item 1 feed the bench's first recipe. Clicking it, then CraftMore and
            // CraftStart, queues the crafts.
            InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[1], 10, false);
            var bench = Place<Build_Craft>("Workbench", isle, player.forward * 5 + player.right * 3);
            Host.Run(0.2f);
            bench.interactable.Interact();
            Host.Click(CraftManager.instance.craftRecipeParent.GetComponentInChildren<UI_CraftRecipe>().gameObject);
            Host.Click("CraftMore");
            Host.Click("CraftStart");
            CraftManager.instance.CloseMenu();
            var cow = Spawn<EnemyHealth>(GameScene.Creatures.Cow, isle);
            cow.transform.position = player.position - player.right * 2;
            Host.Run(2.5f); // the bench alone takes 4 s for the two planks
            // After 2.5 s the bench's target must be the crafter summon and recipe 64 must have
            // been crafted twice. The cow 2 to the player's left must be dead by then, killed by
            // the slayer summon.
            Assert.True(bench.targetGoesToThisItem.GetComponent<PetAI_MinionCrafter>() != null && CraftManager.instance.craftedTimesList[64] == 2, Errors);
            Assert.True(cow == null);
        }

        /// <summary>
        /// Two worker summons and the island's creatures survive a save, quit and reload.
        /// </summary>
        [Fact]
        public void SummonsAndIslandCreaturesAreSavedAndLoaded()
        {
            IsleParentGenerator isle = Start();
            ItemInfo summon = ItemList.instance.itemList[GameScene.Creatures.WorkerSummon];
            InventoryManager.instance.AddItemToInv(summon, 2, false);
            summon.onRightClickEvent.Invoke();
            summon.onRightClickEvent.Invoke();
            Spawn<EnemyHealth>(GameScene.Creatures.Cow, isle);
            Host.Run(2f);
            // Names of every creature before saving, compared per name after loading.
            string[] creatures = isle.creaturesInIsland.Cast<Transform>().Select(t => t.name).ToArray();
            Assert.NotEmpty(creatures);
            NewGame.SaveQuitAndLoad(1f);

            Assert.Equal("Scene_Game", Host.ActiveScene);
            PetAI_MinionWorker[] workers = Object.FindObjectsOfType<PetAI_MinionWorker>();
            Assert.Equal(2, workers.Length);
            // Each worker must reload with summonTimeAlive between 15 and 18.1.
            Assert.All(workers, w => Assert.InRange(w.summonTimeAlive, 15, 18.1f));
            var loaded = IslandsManager.instance.currIsleParentGenerator.creaturesInIsland.Cast<Transform>().Select(t => t.name).ToList();
            // Each name must come back at least as many times as it was saved, so creatures
            // spawned after loading do not fail the check.
            Assert.All(creatures.GroupBy(n => n), kind => Assert.True(loaded.Count(n => n == kind.Key) >= kind.Count(), kind.Key));
        }
    }
}
