/*
 * Tracks a creature's health and handles how it is removed: player tool hits, projectiles and
 * structures lower currHealth, and at zero the creature pays credits, spawns weighted random drops
 * and is destroyed, while capture removes it and gives its capture item instead. Start sets
 * currHealth and the credit reward from health, and ConvertToShiny later scales health, reward and
 * the drop multiplier in place. Player hits go from DamageEnemy to DamageEnemy_General to
 * DestroyEnemy, and the _showBar flag carried along that path turns on the health bar, death
 * event, extra tool drops and kill statistics. Drops are picked per group by turning item scores
 * into probabilities and walking them with one random value.
 */
using UnityEngine;

using UnityEngine.UI;

using MyPooler;
using UnityEngine.Events;
using I2.Loc;

public class EnemyHealth : MonoBehaviour
{
    /// <summary>
    /// Invoked on every hit through DamageEnemy_General and on structure hits that do not kill.
    /// </summary>
    public UnityEvent onHitEvent;
    /// <summary>
    /// Invoked only on deaths that come through the _showBar path.
    /// </summary>
    public UnityEvent onDeathEvent;

    [Header("PROPERTIES")]
    public string criatureName;
    /// <summary>
    /// Tool indices that count as the right tool: only these add tool efficiency, and the
    /// auto-switch upgrade looks for them on the hotbar in this order.
    /// </summary>
    public int[] compatibleToolsIndex;
    public string SFX_hit;
    public string SFX_death;

    /// <summary>
    /// One drop roll: a random quantity between x and y, all of one item picked from itemPool by
    /// weight.
    /// </summary>
    [System.Serializable]
    public class ItemDropGroup
    {
        [MinMaxSlider(0, 30)]
        public Vector2 quantityToSpawn;
        public ItemDrop[] itemPool;
    }

    [System.Serializable]
    public class ItemDrop
    {
        public ItemInfo itemInfo;  //item

        /// <summary>
        /// Overwritten by Setup before every pick with score divided by the group's score total, so
        /// only score is set by hand.
        /// </summary>
        [HideInInspector]
        public float prob;  //probability
        /// <summary>
        /// Relative weight: scores 1 and 3 give probabilities 0.25 and 0.75.
        /// </summary>
        public float score = 1;  //score
    }

    [System.Serializable]
    public class ExtraItemDrop
    {
        [MinMaxSlider(0, 100)]
        public Vector2 quantityToSpawn;
        public ItemInfo itemInfoToDrop;
        /// <summary>
        /// Chance per kill, passed when Random.value is below it.
        /// </summary>
        [Range(0, 1)]
        public float probToDrop = 1;
    }

    public ItemDropGroup[] itemPoolGroups;

    public bool canBeShiny;
    /// <summary>
    /// Set by ConvertToShiny and read at death to allow the upgrade that spreads shininess to a
    /// nearby creature.
    /// </summary>
    public bool shiny;


    [HideInInspector]
    public float currHealth = 1;
    public float health = 1;
    /// <summary>
    /// Credits paid on death, set in Start and scaled by ConvertToShiny.
    /// </summary>
    private int xpWhenDestroy;

    public bool canBeKilledByBuilds = true;
    public int knockbackResistance = 1;
    public float KnockbackMultiplier = 1;

    [Header("REFERENCES")]
    public CreatureProperties creatureProperties;
    public GameObject particles_hit;
    public GameObject particles_death;
    public GameObject particles_hitCrit;
    public GameObject gemGO;
    public Transform spriteGroup;
    public Animator anim;
    public Vector3 particlesOffset;
    public MatTintColor matTintColor;
    private Rigidbody rb;
    public Interactable interactable;
    [HideInInspector]
    public IsleGenerator isleGeneratorParent;
    public SphereCollider sphereCollider;


    [HideInInspector]
    public GameObject targetGoesToThisItem;

    [Header("CAPTURE")]
    public int captureTier;
    public bool canCapture = false;
    public ItemInfo captureItemInfo;
    public GameObject captureParticles;


    /// <summary>
    /// Multiplies the credit reward in Start: health 10 gives 15 credits times this value.
    /// </summary>
    public int credtisWhenDeadMult = 1;

    /// <summary>
    /// Multiplier on drop quantities and on the captured item count; 1 normally, 5 after
    /// ConvertToShiny.
    /// </summary>
    public float mult_IsShiny = 1;

    void Start()
    {
        rb = GetComponent<Rigidbody>();

        // RoundToInt rounds ties to even, so health 3 gives 4.5, rounded to 4, before the
        // multiplier.
        xpWhenDestroy = Mathf.RoundToInt(health * 1.5f) * credtisWhenDeadMult;
        currHealth = health;
    }

    public void ConvertToShiny(GameObject _makeShinyParticles, GameObject _shinyParticles)
    {
        // Returning early stops the tenfold health, the reward boost and the fivefold drops from
        // stacking on repeat calls.
        if (shiny == true) return;

        shiny = true; //SET KONOW THAT IS SHYNNYYYYY!

        if (_makeShinyParticles != null)
            Instantiate(_makeShinyParticles, transform.position, Quaternion.identity);

        // Each child particle system's emission shape is sized to the collider radius and centred
        // on it so the effect covers the body; Instantiate needs _shinyParticles, while
        // _makeShinyParticles may be null.
        var shinyParticsSystem = Instantiate(_shinyParticles, transform.position, Quaternion.identity);
        var shinyParticles = shinyParticsSystem.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem ps in shinyParticles)
        {
            var shp = ps.shape;
            shp.scale = new Vector3(sphereCollider.radius, sphereCollider.radius, sphereCollider.radius);
            shp.position = sphereCollider.center;
        }
        // Parenting after placement keeps the effect following the creature and destroys it along
        // with the creature.
        shinyParticsSystem.transform.SetParent(transform);

        AudioManager2.instance.PlaySound_Local("Prop_MakePropShiny", transform.position, 1, 20);
        ObjectPooler.Instance.GetFromPool("Particle_HitPropCrit", transform.position + particlesOffset, particles_hitCrit.transform.rotation);
       
        //shake camera
        if (Vector3.Distance(PlayerGarden.instance.transform.position, transform.position) < 5) 
            CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);


        health *= 10;
        // This multiplies by 15 times the upgrade 30 level, counting level 0 as 1, so a shiny kill
        // pays 15x base credits at level 0 and 30x at level 2.
        xpWhenDestroy *= 15 * Mathf.Max(1, UpgradesData.instance.GetUpgrade_Int(30));
        // Refilling to the new maximum also throws away any damage taken before the conversion.
        currHealth = health;

        mult_IsShiny *= 5;
    }

    /// <summary>
    /// True when the held tool index appears in compatibleToolsIndex; with an empty list no tool is
    /// ever correct.
    /// </summary>
    bool CheckCorrectTool()
    {
        for (int i = 0; i < compatibleToolsIndex.Length; i++)
        {
            if (compatibleToolsIndex[i] == InventoryManager.instance.toolIndex)
                return true;
        }

        return false;
    }

    //DAMAGE
    public void DamageEnemy()
    {
        // Hits are ignored while spriteGroup is not at exact unit scale; projectiles use the same
        // guard, structure damage does not.
        if (spriteGroup.localScale != Vector3.one)
            return;


        //upg_CorrectToolForce
        //CHECK IF IN CORRECT TOOTM CHANGE IF NOT
        if (UpgradesData.instance.GetUpgrade_Bool(21) == true)
        {
            // With upgrade 21, if no tool or a wrong tool is active, the hotbar switches to the
            // first compatible tool it finds, but only while nothing is held in hand.
            if (InventoryManager.instance.toolIndex == -1 || CheckCorrectTool() == false)
            {
                for (int i = 0; i < compatibleToolsIndex.Length; i++)
                {
                    int hotSlotIndex = ToolsManager.instance.GetToolHotbarSlotIndex(compatibleToolsIndex[i]);
                    if (hotSlotIndex != -1 && PlayerGardenInventory.instance.itemInHand == null)
                    {
                        InventoryManager.instance.ChangeSlotByCode(hotSlotIndex);
                        break;
                    }
                }
            }
        }

        // Status effect 10 waives this stamina cost.
        if(StatusManager.instance.GetEffectState_Bool(10) == false) PlayerGarden.instance.AddStat_Stamina(-0.15f);



        //calculate damage
        int efficiency = 0;
        // Efficiency counts only with a compatible tool held; bare hands or a wrong tool start
        // from base 1.
        if (InventoryManager.instance.toolIndex != -1 && CheckCorrectTool() == true)
            efficiency = InventoryManager.instance.toolItemInfo.efficiency;

        // Example: efficiency 2 gives 3, status effect 1 at 1 gives 4, upgrade 0 at level 2 adds
        // 30% for 5.2, and a click combo of 0.5 adds half again for 7.8.
        float times = 1 + efficiency;

        times += StatusManager.instance.GetEffectState_Int(1);
        times += times * 0.15f * UpgradesData.instance.GetUpgrade_Int(0);
        times += times * InteractManager.instance.GetClickCombo();


        //CRITICAL
        float critialChance = 0.01f + UpgradesData.instance.GetUpgrade_Int(6) * 0.04f;
        // Crit chance is 1% plus 4% per level of upgrade 6, and each point of status effect 0 adds
        // 10%: level 2 with one status point gives 0.01 + 0.08 + 0.1 = 19%.
        float statusModif = StatusManager.instance.GetEffectState_Int(0) * 0.1f;
        if (Random.value <= critialChance + statusModif)
        {
            // A crit multiplies by 1.5 plus 0.12 per level of upgrade 7, so level 2 gives 1.74x.
            times *= 1.5f + UpgradesData.instance.GetUpgrade_Int(7) * 0.12f;

            if (PauseUI.instance.save_particlesDestroy == 1)
                ObjectPooler.Instance.GetFromPool("Particle_HitPropCrit", transform.position, particles_hitCrit.transform.rotation);
        }


        // Applied last, so the healthy-state multiplier scales the full result, crits included.
        times *= PlayerGarden.instance.healthyStateDecreaseMult;

        //DoDamage
        DamageEnemy_General(times, true);
    }
    /// <summary>
    /// Projectile hits skip tool, combo and crit bonuses; magic ones add status effect 4 as a
    /// fraction, then 30% per level of upgrade 15, each on the running total, so 10 damage with 0.2
    /// and level 1 gives 12 and then 15.6. No health bar shows because _showBar stays false.
    /// </summary>
    public void DamageEnemy_Projectile(ProjectileDamage _projectileDamage)
    {
        if (spriteGroup.localScale != Vector3.one)
            return;

        float times = _projectileDamage.damage;

        if(_projectileDamage.magicDamage == true)
        {
            //CHECK STATS
            times += times * StatusManager.instance.GetEffectState_Float(4);
            times += times * 0.3f * UpgradesData.instance.GetUpgrade_Int(15);
        }

        DamageEnemy_General(times);
    }
    /// <summary>
    /// Shared hit path: adds the artifact bonus, subtracts health, plays hit feedback and kills
    /// through DestroyEnemy at zero or below, returning whether this hit killed. Artifact 2's
    /// efficiency is a percentage, so 20 turns 10 damage into 12, and it counts only when
    /// GetArtifactTier(2) is zero or more.
    /// </summary>
    public bool DamageEnemy_General(float times, bool _showBar = false)
    {

        float artifactDamage = ArtifactsManager.instance.GetArtifactTier(2) >= 0 ? ArtifactsManager.instance.GetArtifactEfficiency(2) : 0; //artifact
        times += (times * artifactDamage) / 100;

        currHealth -= times;

        AudioManager2.instance.PlaySound_Local(SFX_hit, transform.position, 3, 20);
        AudioManager2.instance.PlaySound_Local("Enemy_Hit", transform.position, 3, 20);

        onHitEvent.Invoke();
        matTintColor.FlashMe();

        DoShake();

        // _showBar marks a player-driven hit: it updates the interaction health bar, raises music
        // volume and charges stamina.
        if(_showBar == true)
        {
            InteractManager.instance.SetPropName(criatureName, currHealth, health);
            InteractManager.instance.UpdatePropHealthBar(currHealth, health);
            MusicManager.instance.AddVolume(2, 0.5f);

            if (StatusManager.instance.GetEffectState_Bool(10) == false) PlayerGarden.instance.AddStat_Stamina(-0.15f);
        }

        // Particles spawn only when the save_particlesDestroy setting is 1.
        if (PauseUI.instance.save_particlesDestroy == 1)
            ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, particles_hit.transform.rotation);

        bool isDead = false;
        if (currHealth <= 0)
        {
            isDead = true;
            // _showBar is passed on so only player-driven kills trigger the death extras in
            // DestroyEnemy.
            DestroyEnemy(_showBar);
        }

        return isDead;
    }
    /// <summary>
    /// Damage from structures: a hit that does not kill plays feedback only, while a killing hit
    /// pays credits and destroys the object directly without DestroyEnemy, so there are no drops,
    /// death event, kill statistics or island cooldown reduction. Returns true when the hit killed.
    /// </summary>
    public bool TryKill_Structure(float times)
    {
        currHealth -= times;
        bool isDead = currHealth <= 0;

        if (isDead == false)
        {
            AudioManager2.instance.PlaySound_Local(SFX_hit, transform.position, 3, 20);
            AudioManager2.instance.PlaySound_Local("Enemy_Hit", transform.position, 3, 20);

            onHitEvent.Invoke();
            matTintColor.FlashMe();

            return isDead;
        }
        else
        {
            if (PauseUI.instance.save_particlesDestroy == 1)
                ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position + particlesOffset, particles_hit.transform.rotation);
            
            AudioManager2.instance.PlaySound_Local(SFX_death, transform.position, 3, 20);
            AudioManager2.instance.PlaySound_Local("Enemy_Death", transform.position, 3, 20);

            PlayerGarden.instance.AddCredits(xpWhenDestroy);

            Destroy(gameObject);

            return isDead;
        }
    }

    //DESTROY
    public void DestroyEnemy(bool _showBar = false)
    {
        //replace drops
        ItemInfo toolInfo = InventoryManager.instance.toolItemInfo;
        // A held tool flagged replaceEnemyDrops swaps this creature's drop table for the tool's
        // own before SpawnDrops runs, and only when toolIndex is not -1.
        if(toolInfo != null && toolInfo.replaceEnemyDrops == true && InventoryManager.instance.toolIndex != -1)
        {
            itemPoolGroups = toolInfo.extraDropsReplceWhenKillEnemies;
        }


        // Drops use multiplier 1 at the creature's position for every kill routed here,
        // player-driven or not.
        SpawnDrops(1, transform.position);

        if (_showBar == true)   //KILLED WITH DAMAGE
        {
            // Everything in this block runs only when the kill came through DamageEnemy with
            // _showBar true.
            CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
            CheckExtraDrops();
            onDeathEvent.Invoke();


            // Upgrade 46 restores 2 energy per level on each such kill.
            if (UpgradesData.instance.GetUpgrade_Bool(46) == true)
                PlayerGarden.instance.AddStat_Energy(2 * UpgradesData.instance.GetUpgrade_Int(46));


            //ACHIEVEMENT
            //MossKing
            if(toolInfo != null && toolInfo.itemID == 85)
            {
                // Unlocked when the killing tool has item ID 85.
                SteamIntegration.instance.UnlockAchievement("Your soul is mine", 11);
            }

            GameStats.instance.AddStat_CreatureKills();
        }


        ///ITEM_25 UPGRADE
        if(shiny == true) //ITS KILLED BY SHINY ITEM
        {
            // The chance is 5% per level of upgrade 42, so level 2 gives 10%, and it is rolled
            // only when a shiny creature dies.
            if (UpgradesData.instance.GetUpgrade_Bool(42) == true && Random.value < 0.05f * UpgradesData.instance.GetUpgrade_Int(42))
            {
                // Searches a radius of 10 on the Enemy layer, skips this creature's own collider
                // and stops at the first other creature that can be shiny.
                Collider[] enemyColl = Physics.OverlapSphere(transform.position, 10, LayerMask.GetMask("Enemy"));
                foreach(Collider coll in enemyColl)
                {
                    if(coll.gameObject != gameObject)
                    {
                        EnemyHealth eHealth = coll.GetComponent<EnemyHealth>();
                        if(eHealth != null && eHealth.canBeShiny == true)
                        {
                            // Uses the island generator's particle prefabs, so this is skipped
                            // when isleGeneratorParent is not set.
                            if (isleGeneratorParent != null)
                                eHealth.ConvertToShiny(isleGeneratorParent.makePropShinyParticlesGO, isleGeneratorParent.shinyParticlesGO);
                            break;
                        }
                    }
                }
            }
        }

        // Runs on every DestroyEnemy call, so kills without _showBar still count here;
        // creatureProperties must be assigned.
        GameStats.instance.AddKilledCreature(creatureProperties.creatureIndex);

        if (PauseUI.instance.save_particlesDestroy == 1)
            Instantiate(particles_death, transform.position, Quaternion.identity);

        AudioManager2.instance.PlaySound_Local(SFX_death, transform.position, 3, 20);
        AudioManager2.instance.PlaySound_Local("Enemy_Death", transform.position, 3, 20);

        // Credits are paid on every route through here, using the value already scaled if the
        // creature was shiny.
        PlayerGarden.instance.AddCredits(xpWhenDestroy);
        PlayerGarden.instance.spawnCreditsText(transform.position, particlesOffset, xpWhenDestroy);

        // Skipped when no island generator parent was assigned.
        if(isleGeneratorParent != null)
        {
            isleGeneratorParent.ReduceCooldownCreature();
        }


        InteractManager.instance.ResetPropNameInfo();

        Destroy(gameObject);
    }

    //DROPS
    public void SpawnDrops(float mult, Vector3 pos)
    {
        // Each group gives one pick from its pool: quantity is random between x and y, raised 50%
        // per level of upgrade 12, scaled by mult and rounded, then multiplied by mult_IsShiny.
        // Example: a roll of 3 at level 1 gives 4.5, which RoundToInt makes 4, and a shiny
        // creature turns that into 20.
        for(int i = 0; i < itemPoolGroups.Length; i++)
        {
            float quantity = Random.Range(itemPoolGroups[i].quantityToSpawn.x, itemPoolGroups[i].quantityToSpawn.y);
            quantity += quantity * 0.5f * UpgradesData.instance.GetUpgrade_Int(12);
            quantity = Mathf.RoundToInt(quantity * mult);

            ItemInfo itemInfo = GetItemInfo(i);
            
            quantity *= mult_IsShiny;
            // Each group drops at least one item, even when its range or rounding gives zero.
            if (quantity < 1) quantity = 1;

            ItemList.instance.SpawnItemPrefab(itemInfo, pos, (int)quantity);
        }


        // Integer Random.Range excludes its maximum, so this adds 1 or 2 of item list entry 63 on
        // top of the groups.
        if (UpgradesData.instance.GetUpgrade_Bool(13) == true)  //upgrad butterfly
            ItemList.instance.SpawnItemPrefab(ItemList.instance.itemList[63], pos, Random.Range(1, 3));
    }
    /// <summary>
    /// Same rolls and formula as SpawnDrops, but the items go straight into the inventory instead
    /// of spawning in the world.
    /// </summary>
    public void SpawnDropsAndPickup(float mult)
    {
        for (int i = 0; i < itemPoolGroups.Length; i++)
        {
            float quantity = Random.Range(itemPoolGroups[i].quantityToSpawn.x, itemPoolGroups[i].quantityToSpawn.y);
            quantity += quantity * 0.5f * UpgradesData.instance.GetUpgrade_Int(12);
            quantity = Mathf.RoundToInt(quantity * mult);

            ItemInfo itemInfo = GetItemInfo(i);

            quantity *= mult_IsShiny;
            if (quantity < 1) quantity = 1;

            InventoryManager.instance.AddItemToInv(itemInfo, (int)quantity, true);
        }


        if (UpgradesData.instance.GetUpgrade_Bool(13) == true)  //upgrad butterfly
            InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[63], Random.Range(1, 3), true);
    }

    /// <summary>
    /// Rolls each of the held tool's extra-drop entries on its own against probToDrop; upgrade 12
    /// adds 30% per level, rounded, and a quantity that rounds below 1 is skipped rather than
    /// raised to 1. Example: a roll of 2.6 at level 1 adds round(0.78) = 1 for 3.6, which rounds to
    /// 4.
    /// </summary>
    void CheckExtraDrops()
    {
        if (InventoryManager.instance.toolItemInfo != null && InventoryManager.instance.toolItemInfo.dropsExtraWhenKillCreature != null)
        {
            ExtraItemDrop[] drops = InventoryManager.instance.toolItemInfo.dropsExtraWhenKillCreature;
            for (int i = 0; i < drops.Length; i++)
            {
                if(Random.value < InventoryManager.instance.toolItemInfo.dropsExtraWhenKillCreature[i].probToDrop)
                {
                    float quantityToDrop = Random.Range(drops[i].quantityToSpawn.x, drops[i].quantityToSpawn.y);

                    quantityToDrop += Mathf.RoundToInt(quantityToDrop * 0.3f * UpgradesData.instance.GetUpgrade_Int(12));

                    int quantity = Mathf.RoundToInt(quantityToDrop);

                    if (quantity < 1) continue;

                   ItemList.instance.SpawnItemPrefab(drops[i].itemInfoToDrop, transform.position, quantity);
                }
            }
        }
    }

    /// <summary>
    /// Rewrites prob for each item in group _index as its share of the group's score total; it runs
    /// on every pick, so a score changed at runtime affects the next roll.
    /// </summary>
    void Setup(int _index)
    {
        float score = 0;
        for (int i = 0; i < itemPoolGroups[_index].itemPool.Length; i++)
        {
            score += itemPoolGroups[_index].itemPool[i].score;
        }

        for (int i = 0; i < itemPoolGroups[_index].itemPool.Length; i++)
        {
            itemPoolGroups[_index].itemPool[i].prob = itemPoolGroups[_index].itemPool[i].score / score;
        }
    }
    /// <summary>
    /// Picks by subtracting each item's prob from one random value until it is no longer positive,
    /// then steps back to the item that crossed zero. Example: probs 0.25 and 0.75 with a roll of
    /// 0.4 leave 0.15, then -0.6, so the second item is returned.
    /// </summary>
    ItemInfo GetItemInfo(int _index)
    {
        Setup(_index);

        int index = 0;
        float rndValue = Random.Range(0f, 1f);
        while (rndValue > 0)
        {
            rndValue -= itemPoolGroups[_index].itemPool[index].prob;
            index++;
        }
        index--;

        return itemPoolGroups[_index].itemPool[index].itemInfo;
    }

    //SHAKE
    public void DoShake()
    {
        // Restarts the Enemy_Hit state from its start, so rapid hits replay it each time; skipped
        // when no Animator is assigned.
        if (anim != null)
            anim.Play("Enemy_Hit", -1, 0);
    }

    //------CAPTURE--------
    bool CheckCorrectTool_Capture()
    {
        // Only tool index 5 can capture.
        return InventoryManager.instance.toolIndex == 5;
    }
    public void CaptureBug()
    {
        // With upgrade 21, the hotbar switches to tool 5 when no tool or a wrong tool is active
        // and the hand is empty.
        if (UpgradesData.instance.GetUpgrade_Bool(21) == true)
        {
            if (InventoryManager.instance.toolIndex == -1 || CheckCorrectTool_Capture() == false)
            {
                int hotSlotIndex = ToolsManager.instance.GetToolHotbarSlotIndex(5);
                if (hotSlotIndex != -1 && PlayerGardenInventory.instance.itemInHand == null)
                {
                    InventoryManager.instance.ChangeSlotByCode(hotSlotIndex);
                }
            }
        }


        if (CheckCorrectTool_Capture() == true)
        {
            float eff = InventoryManager.instance.toolItemInfo.efficiency * 0.1f;
            // Efficiency counts 10% per point and each miss adds another 10%, so efficiency 2
            // after one miss succeeds when Random.value is above 0.7, a 30% chance.
            if (Random.value > 1 - (eff + tries * 0.1f))
            {
                CaptureEnemy();
            }
            else
            {
               // A failed attempt nudges the creature with a random, mostly horizontal impulse and
               // counts the miss toward the next attempt.
               rb.AddForce(new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.25f, 0.25f), Random.Range(-0.5f, 0.5f)) * 250 * Time.deltaTime, ForceMode.Impulse);
                AudioManager2.instance.PlaySound("Creature_CaptureBugFail");
                tries++;
            }
        }
        else
        {
            // Without the capture tool the creature is nudged the same way, but the miss does not
            // add to tries.
            rb.AddForce(new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.25f, 0.25f), Random.Range(-0.5f, 0.5f)) * 250 * Time.deltaTime, ForceMode.Impulse);
            AudioManager2.instance.PlaySound("Creature_CaptureBugFail");
        }
    }

    int GetQuantityWhenCapture()
    {
        // Truncates the shiny multiplier: 1 normally, 5 after one shiny conversion.
        int quantity = (int)mult_IsShiny;

        return quantity;
    }
    public void CaptureEnemy()
    {
        // Destroy takes effect at the end of the frame, so transform.position can still be read
        // for the particles and sound below.
        Destroy(gameObject);

        //add_drop
        int quantity = GetQuantityWhenCapture();
        InventoryManager.instance.AddItemToInv(captureItemInfo, quantity, true);


        Instantiate(captureParticles, transform.position, Quaternion.identity);

        AudioManager2.instance.PlaySound_Local("Creature_CaptureBug", transform.position, 1, 5);

        InteractManager.instance.DeleteKeyTips();

        MusicManager.instance.AddVolume(2, 0.5f);
    }
    /// <summary>
    /// Same capture effects as CaptureEnemy, but the item spawns in the world at the creature's
    /// position instead of going to the inventory, and key tips and music are left as they are.
    /// </summary>
    public void CaptureEnemyAndSpawnItem()
    {
        Destroy(gameObject);

        //add_drop
        int quantity = GetQuantityWhenCapture();

        Instantiate(captureParticles, transform.position, Quaternion.identity);

        AudioManager2.instance.PlaySound_Local("Creature_CaptureBug", transform.position, 1, 5);

        ItemList.instance.SpawnItemPrefab(captureItemInfo, transform.position, quantity);
    }

    /// <summary>
    /// Failed correct-tool capture attempts on this creature, each adding 10% to the next attempt's
    /// chance.
    /// </summary>
    private float tries;

    /// <summary>
    /// Sets the hint only for capturable creatures: a localized need-tool prompt naming item list
    /// entry 44 when the capture tool is not held, otherwise a fixed prompt.
    /// </summary>
    public void UpdateKeyTips()
    {
        if (canCapture == true)
        {
            if (CheckCorrectTool_Capture() == false)
            {
                string needTool = LocalizationManager.GetTranslation_TermIfNull("Actions/Need tool in hand:", "Need tool in hand:");
                string replaceTerm = LocalizationManager.GetTranslation_TermIfNull("Items/" + ItemList.instance.itemList[44].itemName, ItemList.instance.itemList[44].itemName);
                interactable.interactHint = needTool + " " + replaceTerm;
            }
            else
            {
                interactable.interactHint = "Try capture";
            }
        }
    }


    /// <summary>
    /// Unlocks the Steam achievement with id 30.
    /// </summary>
    public void ACH_KillSlime()
    {
        SteamIntegration.instance.UnlockAchievement("Possible threat", 30);
    }
}
