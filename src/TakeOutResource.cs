/*
 * Models a breakable prop with health. Each hit from a tool, projectile, spell or structure lowers
 * currHealth. At zero or below the prop plays death feedback, grants credits, invokes
 * onDestroyEvent and destroys its GameObject. Tool hits go through TryTakeOut, which builds damage
 * from tool efficiency, effects, upgrades, click combo and crits, then passes it to
 * TryTakeOut_General. Projectile hits also go to TryTakeOut_General, while spell and structure
 * hits end in CheckIfDead, which pays credits but spawns no drops. Drops come from weighted pools
 * that Setup normalizes and GetItemInfo samples. Start must run before any hit, because it fixes
 * the credit value and applies the health reduction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class TakeOutResource : MonoBehaviour
{
    /// <summary>
    /// One weighted entry in a drop pool. Setup overwrites prob from score before every pick, so
    /// only score's ratio to the other entries' scores matters.
    /// </summary>
    [System.Serializable]
    public class ItemDrop
    {
        public ItemInfo itemInfo;
        [HideInInspector] public float prob;
        public float score = 1;
    }
    /// <summary>
    /// One drop roll. With chance probToSpawn, a quantity between quantityToSpawn.x and
    /// quantityToSpawn.y is rolled and split across quantityItemDrops separate picks from itemPool.
    /// </summary>
    [System.Serializable]
    public class ItemDropGroup
    {
        [MinMaxSlider(0f, 100f)] public Vector2 quantityToSpawn;
        [Range(0, 1)] public float probToSpawn = 1;
        public ItemDrop[] itemPool;
        [Range(1, 5)] public int quantityItemDrops = 1;
    }
    /// <summary>
    /// Extra drop defined on the held tool's ItemInfo rather than on the prop; CheckExtraDrops
    /// reads these entries.
    /// </summary>
    [System.Serializable]
    public class ExtraItemDrop
    {
        [MinMaxSlider(0f, 100f)] public Vector2 quantityToSpawn;
        [Range(0, 1)] public float probToDrop = 1;
        public ItemInfo itemInfoToDrop;
    }
    
    public float health = 5;
    /// <summary>
    /// Reset to health by Start and by ConvertToShiny, so any value set in the Inspector is
    /// replaced at runtime.
    /// </summary>
    public float currHealth = 5;
    public string propName;
    public int[] compatibleToolsIndex = new int[] { 0 };
    public float damageCanvasHeight = 0.75f;
    /// <summary>
    /// Credits paid on destruction. Start takes it from health before upgrade 9 lowers health, so
    /// that upgrade does not reduce the payout.
    /// </summary>
    int xpWhenDestroy;
    
    public ItemDropGroup[] itemPoolGroups;

    // Shinies
    public bool canBeShiny;
    public bool shiny;
    /// <summary>
    /// Scales drop quantities, extra tool drops and credits in TryTakeOut_General. CheckIfDead does
    /// not use it.
    /// </summary>
    public float mult_PropFromCrop = 1;
    /// <summary>
    /// Scales drop quantities in SpawnDrops and SpawnDropsAndPickUp only; ConvertToShiny multiplies
    /// it by 8.
    /// </summary>
    public float mult_IsTresure = 1;
    public bool isRock;

    [Header("REFERENCES")]
    public DoSimpleTween doSimpleTween;
    public string SFX_hit;
    public string SFX_death;
    public Vector3 particlesOffset;
    public GameObject particles_hit,particles_death, particles_hitCrit;

    public CanvasDamage canvasDamage;
    public GameObject makePropShinyParticlesGO, shinyParticlesGO;
    public MatTintColorMesh matTintColorMesh;
    public PropConfig propConfig;

    public UnityEvent onDestroyEvent;
    [HideInInspector] public UnityEvent onHitEvent;

    [HideInInspector] public GameObject targetGoesToThisItem;
    void Start()
    {
        // Example: health 5 with upgrade 9 at level 2 gives xpWhenDestroy 5 and health 5 - round(5
        // * 0.08 * 2) = 5 - round(0.8) = 4.
        xpWhenDestroy = Mathf.RoundToInt(health);
        health -= Mathf.RoundToInt(health * 0.08f * UpgradesData.instance.GetUpgrade_Int(9));

        currHealth = health;
    }

    public void ConvertToShiny(GameObject _makeShinyParticles, GameObject _shinyParticles)
    {
        // Makes conversion happen once; without it a second call would multiply health and credits
        // by ten again.
        if (shiny) return;

        shiny = true;
        if (_makeShinyParticles != null)
            Instantiate(_makeShinyParticles, transform.position, Quaternion.identity);

        GameObject _go = Instantiate(_shinyParticles, transform.position, Quaternion.identity);
        foreach (ParticleSystem _ps in _go.GetComponentsInChildren<ParticleSystem>())
        {
            var _shape2 = _ps.shape;
            // Fits every particle system's emission shape to the prop's configured size and
            // offset, so the effect covers the whole prop.
            _shape2.scale = propConfig.propSize;
            _shape2.position = propConfig.propSize_offset;
        }
        // Parenting makes the effect follow the prop and be destroyed with it.
        _go.transform.SetParent(transform);
        AudioManager2.instance.PlaySound_Local("Prop_MakePropShiny", transform.position, 1, 20);
        MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitPropCrit", transform.position + particlesOffset, particles_hitCrit.transform.rotation);

        if (Vector3.Distance(PlayerGarden.instance.transform.position, transform.position) < 5)
            CameraShake.instance.Add(0.30f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

        // currHealth is then reset to the new full health, so a prop that was damaged before
        // converting is fully healed at ten times its health.
        health *= 10;
        // This multiplies by 10 times the upgrade 30 level, counting level 0 as 1, so at level 0
        // a shiny prop pays 10x base credits and at level 2 it pays 20x.
        xpWhenDestroy *= 10 * Mathf.Max(1, UpgradesData.instance.GetUpgrade_Int(30));
        currHealth = health;
        mult_IsTresure *= 8;
    }

    public void Effects()
    {
        doSimpleTween.Tween();
        matTintColorMesh.FlashFromStart();
    }

    /// <summary>
    /// Returns true when the selected tool index appears in compatibleToolsIndex. Bare hands (index
    /// -1) match only if -1 is listed.
    /// </summary>
    private bool CheckCorrectTool()
    {
        for (int i = 0; i < compatibleToolsIndex.Length; i++)
        {
            if (compatibleToolsIndex[i] == InventoryManager.instance.toolIndex)
                return true;
        }
        return false;
    }
    public void TryTakeOut()
    {
        // Holding a weapon ends the call before any stamina cost, damage or tool switch.
        if (InventoryManager.instance.toolItemInfo != null)
        { 
            if (InventoryManager.instance.toolItemInfo.isWeapon) return;
        }

        // auto switch tools
        if (UpgradesData.instance.GetUpgrade_Bool(21))
        {
            // Tries each compatible tool in order and selects the first one with a hotbar slot,
            // but only while nothing is held in hand. This runs before efficiency is read below.
            if (InventoryManager.instance.toolIndex == -1
                || !CheckCorrectTool())
            {
                for (int i = 0; i < compatibleToolsIndex.Length; i++)
                {
                    int _indexInHotbar = ToolsManager.instance.GetToolHotbarSlotIndex(compatibleToolsIndex[i]);
                    if (_indexInHotbar != -1 && PlayerGardenInventory.instance.itemInHand == null)
                    {
                        InventoryManager.instance.ChangeSlotByCode(_indexInHotbar);
                        break;
                    }
                }
            }
        }

        // Each swing costs 0.15 stamina unless effect 10 is active.
        if (!StatusManager.instance.GetEffectState_Bool(10))
            PlayerGarden.instance.AddStat_Stamina(-(0.15f));

        float times, critProb, critExtraDmg;

        int _efficiency = 0;
        // Efficiency counts only for a compatible tool; a wrong tool or bare hands deals the base
        // damage of 1.
        if (InventoryManager.instance.toolIndex != -1 && CheckCorrectTool())
             _efficiency = InventoryManager.instance.toolItemInfo.efficiency;

        times = 1 + _efficiency; // base efficiency
        // more efficiency
        times += StatusManager.instance.GetEffectState_Float(1);
        // Each step scales the running total, so the bonuses compound. Example: efficiency 2, no
        // effect bonus, upgrade 10 at level 1 and combo 0.5 give 3, then 3 + 3 * 0.15 = 3.45, then
        // 3.45 + 3.45 * 0.5 = 5.175.
        times += times * 0.15f * UpgradesData.instance.GetUpgrade_Int(10);
        times += times * InteractManager.instance.GetClickCombo(); // combo clicking

        // Crit chance is 1% plus 4% per level of upgrade 6. The value of effect 0 is added to this
        // chance in the roll below and is not used as damage.
        critProb = 0.01f + (UpgradesData.instance.GetUpgrade_Int(6) * 0.04f);
        critExtraDmg = StatusManager.instance.GetEffectState_Float(0);

        if (Random.value <= critProb + critExtraDmg)
        {
            float _times = 0;
            _times += UpgradesData.instance.GetUpgrade_Int(7) * 0.12f;
            _times += StatusManager.instance.GetEffectState_Float(5);

            // Crit multiplier is 1.5 plus 0.12 per level of upgrade 7 plus effect 5. Example:
            // level 2 with no effect multiplies damage by 1.74.
            times *= 1.5f + _times;

            if (PauseUI.instance.save_particlesDestroy == 1)
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitPropCrit", transform.position + particlesOffset, particles_hitCrit.transform.rotation);
            AudioManager2.instance.PlaySound_Local("Prop_Crit", transform.position,2,10);
        }
        onHitEvent.Invoke();
        // Applied after the crit, so it scales the whole hit.
        times *= PlayerGarden.instance.healthyStateDecreaseMult;

        TryTakeOut_General(times, true, true);
    }

    public void TryTakeOut_Projectile(ProjectileDamage _projectileDamage)
    {
        // Magic projectiles get the same compounding bonuses as spells: effect 4 as a fraction,
        // then 30% per level of upgrade 15.
        float _damage = _projectileDamage.damage;
        if (_projectileDamage.magicDamage)
        {  
            _damage += (_damage * StatusManager.instance.GetEffectState_Float(4));
            _damage += _damage * 0.30f * UpgradesData.instance.GetUpgrade_Int(15);
        }
        onHitEvent.Invoke();
        // Passing false for _showBar means a projectile kill skips the health bar, camera shake,
        // extra tool drops, the effect 13 credit bonus and the task check. The credit text is
        // still shown.
        TryTakeOut_General(_damage, false, true);
    }

    /// <summary>
    /// Shared damage path for tool and projectile hits. It applies the artifact bonus and subtracts
    /// the damage. It then either plays hit feedback or runs the full destruction with drops and
    /// credits. _showBar marks a tool hit and gates the health bar and the extra rewards on
    /// destruction.
    /// </summary>
    public void TryTakeOut_General(float times, bool _showBar = false, bool showXPText = false)
    {
        float _artifactBonusDamage = 0;
        // Artifact 2's efficiency counts only when its tier is 0 or higher and is read as a
        // percentage. Example: efficiency 25 turns 4 damage into 5.
        float _artifactEff = ArtifactsManager.instance.GetArtifactTier(2) >= 0 ? ArtifactsManager.instance.GetArtifactEfficiency(2) : 0;
        _artifactBonusDamage = _artifactEff;

        times += times * _artifactBonusDamage / 100;

        if (propName == "Big Stone")
        {
            // The achievement needs a prop at full health to die in this one hit with bare hands
            // or tool index 0. The check runs before currHealth is lowered.
            if (currHealth == health && currHealth - times <= 0)
            {
                if (InventoryManager.instance.toolIndex == -1 || InventoryManager.instance.toolIndex == 0)
                {
                    SteamIntegration.instance.UnlockAchievement("One punch man", 48);
                }
            }
        }

        currHealth -= times;

        // do sound
        AudioManager2.instance.PlaySound_Local(SFX_hit, transform.position, 2, 10);
        AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 2, 10);
        AudioManager2.instance.PlaySound_Local("Prop_Hit2", transform.position, 2, 10);

        // do particles
        if (PauseUI.instance.save_particlesDestroy == 1)
            MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position + particlesOffset, particles_hit.transform.rotation);

        // currHealth may go negative. Only a positive remainder keeps the prop alive.
        if (currHealth > 0)
        {
            if (_showBar)
            {
                InteractManager.instance.SetPropName(propName, currHealth, health);
                InteractManager.instance.UpdatePropHealthBar(currHealth, health);
            }
            doSimpleTween.Tween();
            matTintColorMesh.FlashMe();
        }
        else
        {
            AudioManager2.instance.PlaySound_Local(SFX_death, transform.position, 2, 10);
            AudioManager2.instance.PlaySound_Local("Prop_Death2", transform.position, 2, 10);
            SpawnDrops();

            // bonus xp (30% probability)
            float _rand = Random.value; int _xp = 0;
            // Bonus credits have a 30% chance and are worth 20% of base credits per level of
            // upgrade 11; at level 0 they are 0. Example: base 10 at level 3 gives round(6) = 6.
            if (_rand <= 0.3f)
            {
                _xp = Mathf.RoundToInt(xpWhenDestroy * 0.2f * UpgradesData.instance.GetUpgrade_Int(11));
            }

            // update track stats
            if (shiny)
            {
                GameStats.instance.AddStat_ResourceDestroyShiny();

                if (UpgradesData.instance.GetUpgrade_Bool(42))
                {
                    if (Random.value < 0.05f * UpgradesData.instance.GetUpgrade_Int(42))
                    {
                        // When a shiny prop breaks, upgrade 42 gives a 5% per level chance to call
                        // ConvertToShiny on the first other shiny-capable prop within 10 units on
                        // the Interact layer. That is the first one OverlapSphere returns, which
                        // is not necessarily the nearest.
                        Collider[] _allPropsNearby = Physics.OverlapSphere(transform.position, 10, LayerMask.GetMask("Interact"));
                        foreach (var _propClosest in _allPropsNearby)
                        {
                            if (_propClosest.gameObject == this.gameObject) continue;

                            TakeOutResource _takeOutResource = _propClosest.GetComponent<TakeOutResource>();
                            if (_takeOutResource != null && _takeOutResource.canBeShiny)
                            {
                                _takeOutResource.ConvertToShiny(makePropShinyParticlesGO, shinyParticlesGO);
                                break;
                            }
                        }
                    }
                }
            }

            float finalXp = xpWhenDestroy + _xp;
            // The crop multiplier is applied before the effect 13 bonus below, so that bonus
            // scales it too.
            finalXp *= mult_PropFromCrop;

            if (_showBar)
            {
                CameraShake.instance.Add(0.30f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                InteractManager.instance.ResetPropNameInfo();
                CheckExtraDrops();
                MusicManager.instance.AddVolume(2, 0.5f);

                finalXp += finalXp * StatusManager.instance.GetEffectState_Float(13);

                if (propName == "Tree")
                {
                    TasksManager.instance.FinishTask(0, 1, 4);
                }
            }

            
            GameStats.instance.AddStat_ResourceDestroy();
            // The cast truncates, so 12.9 credits pays 12.
            PlayerGarden.instance.AddCredits((int)finalXp);
            if (showXPText)
                PlayerGarden.instance.spawnCreditsText(transform.position, particlesOffset , (int)finalXp);

            // Listeners run while the object still exists, because Unity delays Destroy until the
            // end of the current frame.
            onDestroyEvent.Invoke();
            Destroy(gameObject);
        }
    }

    // SPELLS
    public bool TryTakeOut_Spells(float times)
    {
        // Spell damage gets the magic bonuses, effect 4 and then 30% per level of upgrade 15,
        // compounding. The return value tells the caster whether the hit destroyed the prop.
        times += times * StatusManager.instance.GetEffectState_Float(4);

        times += times * 0.30f * UpgradesData.instance.GetUpgrade_Int(15);

        currHealth -= times;

        bool _state = currHealth <= 0f;
        CheckIfDead(_state);
        return _state;
    }

    // STRUCTURE

    public bool TryTakeOut_Structure(float times)
    {
        // Structure damage is applied with no bonuses.
        currHealth -= times;

        bool _state = currHealth <= 0f;
        CheckIfDead(_state);
        return _state;
    }

    /// <summary>
    /// Outcome handler for spell and structure hits. It spawns no drops and applies no artifact
    /// bonus or shiny spread. It pays base credits plus the random bonus without mult_PropFromCrop.
    /// The hit particles play only on the killing hit here, while TryTakeOut_General plays them on
    /// every hit.
    /// </summary>
    private void CheckIfDead(bool _state)
    {
        if (!_state)
        {
            AudioManager2.instance.PlaySound_Local(SFX_hit, transform.position, 2, 10);
            AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 2, 10);
            AudioManager2.instance.PlaySound_Local("Prop_Hit2", transform.position, 2, 10);

            doSimpleTween.Tween();
            matTintColorMesh.FlashMe();
        }
        else
        {
            // do particles
            if (PauseUI.instance.save_particlesDestroy == 1)
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position + particlesOffset, particles_hit.transform.rotation);

            AudioManager2.instance.PlaySound_Local(SFX_death, transform.position, 2, 10);
            AudioManager2.instance.PlaySound_Local("Prop_Death2", transform.position, 2, 10);

            // bonus xp (30% probability)
            float _rand = Random.value; int _xp = 0;
            if (_rand <= 0.3f)
            {
                _xp = Mathf.RoundToInt(xpWhenDestroy * 0.2f * UpgradesData.instance.GetUpgrade_Int(11));
            }

            GameStats.instance.AddStat_ResourceDestroy();
            PlayerGarden.instance.AddCredits(xpWhenDestroy + _xp);
            onDestroyEvent.Invoke();
            Destroy(gameObject);
        }
    }


    /// <summary>
    /// Runs only on tool-hit destructions. The held tool's compatiblePropNames restrict which props
    /// give its extra drops; an empty list means every prop qualifies.
    /// </summary>
    private void CheckExtraDrops()
    {
        if (InventoryManager.instance.toolIndex == -1) return;
        var hashSet = new HashSet<string>(InventoryManager.instance.toolItemInfo.compatiblePropNames);

        if (hashSet.Count == 0 || hashSet.Contains(propName))
        {
            ExtraItemDrop[] _extradropsWhenBreakProp;
            _extradropsWhenBreakProp = InventoryManager.instance.toolItemInfo.dropsExtraWhenBreakProp;
            
            for (int i = 0; i < _extradropsWhenBreakProp.Length; i++)
            {
                if (Random.value < InventoryManager.instance.toolItemInfo.dropsExtraWhenBreakProp[i].probToDrop)
                {
                    float _fQuantity = Random.Range(_extradropsWhenBreakProp[i].quantityToSpawn.x, _extradropsWhenBreakProp[i].quantityToSpawn.y);
                    _fQuantity *= mult_PropFromCrop;

                    // Upgrade 1 adds 30% per level, rounded on its own before the total is
                    // rounded. Example: 5.4 at level 1 gives round(5.4 + round(1.62)) = round(7.4)
                    // = 7.
                    int _quantity = Mathf.RoundToInt(_fQuantity + Mathf.RoundToInt(_fQuantity * 0.3f * UpgradesData.instance.GetUpgrade_Int(1)));
                    if (_quantity >= 1)
                    {
                        ItemList.instance.SpawnItemPrefab(_extradropsWhenBreakProp[i].itemInfoToDrop, transform.position, _quantity);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns scores into probabilities that sum to 1. Example: scores 1 and 3 become 0.25 and 0.75.
    /// It runs before every pick.
    /// </summary>
    private void Setup(int _index)
    {
        float _totalScore = 0;
        for (int i = 0; i < itemPoolGroups[_index].itemPool.Length; i++)
        {
            _totalScore += itemPoolGroups[_index].itemPool[i].score;
        }

        for (int i = 0; i < itemPoolGroups[_index].itemPool.Length; i++)
        {
            itemPoolGroups[_index].itemPool[i].prob = itemPoolGroups[_index].itemPool[i].score / _totalScore;
        }
    }

    private ItemInfo GetItemInfo(int _index)
    {
        Setup(_index);

        int _index2 = 0;
        // Subtracts each entry's prob from a random value in [0, 1] until the value reaches zero
        // or below. The step back after the loop selects the entry that made it cross. Example:
        // probs 0.25 and 0.75 with a roll of 0.6 give 0.35 and then -0.4, so the index ends at 2
        // and entry 1 is picked.
        float _rand = Random.Range(0f, 1f);

        while (_rand > 0)
        {
            _rand -= itemPoolGroups[_index].itemPool[_index2].prob;
            _index2++;
        }
        _index2--;
        return itemPoolGroups[_index].itemPool[_index2].itemInfo;
    }

    public void UpdateTypeTip()
    {
    }
    
    

    /// <summary>
    /// _mult scales every group's quantity and the rock bonus on top of the crop and treasure
    /// multipliers.
    /// </summary>
    public void SpawnDrops(float _mult = 1)
    {
        for (int i = 0; i < itemPoolGroups.Length; i++)
        {
           if (Random.value < itemPoolGroups[i].probToSpawn)
            {
                float _fQuantity = Random.Range(itemPoolGroups[i].quantityToSpawn.x, itemPoolGroups[i].quantityToSpawn.y);
                _fQuantity *= _mult;
                _fQuantity *= mult_PropFromCrop * mult_IsTresure;
                
                int _quantity = Mathf.RoundToInt(_fQuantity + Mathf.RoundToInt(_fQuantity * 0.3f * UpgradesData.instance.GetUpgrade_Int(1)));

                if (_quantity >= 1)
                {
                    // Integer division splits the quantity; the remainder is not spawned and each
                    // stack is at least 1. Example: 7 over 3 drops gives three stacks of 2, and 2
                    // over 3 drops gives three stacks of 1.
                    int _quantityOfSingleItemDrop = _quantity / itemPoolGroups[i].quantityItemDrops;
                    if (_quantityOfSingleItemDrop <= 0) _quantityOfSingleItemDrop = 1;

                    // Each stack picks its own item, so one group can spawn different items.
                    for (int fy = 0; fy < itemPoolGroups[i].quantityItemDrops; fy++)
                    {
                        ItemList.instance.SpawnItemPrefab(GetItemInfo(i) , transform.position , _quantityOfSingleItemDrop);
                    }
                }
            }
        }
        if (isRock)
        {
            // Rocks also drop itemList[4], in the amount of upgrade 39's level times _mult,
            // truncated.
            float _rockQuantity = UpgradesData.instance.GetUpgrade_Int(39);
            _rockQuantity *= _mult;

            if (_rockQuantity >= 1)
            {
                ItemList.instance.SpawnItemPrefab(ItemList.instance.itemList[4], transform.position, (int)_rockQuantity);
            }
        }
    }

    /// <summary>
    /// Ignores probToSpawn, all multipliers, upgrade 1 and quantityItemDrops. Each group spawns one
    /// pick with the rounded quantity, which can be 0.
    /// </summary>
    public void SpawnDrops_Basic()
    {
        for (int i = 0; i < itemPoolGroups.Length; i++)
        {
            int _quantity =
                Mathf.RoundToInt(Random.Range(itemPoolGroups[i].quantityToSpawn.x,
                    itemPoolGroups[i].quantityToSpawn.y));


            for (int fy = 0; fy < 1; fy++)
            {
                ItemList.instance.SpawnItemPrefab(GetItemInfo(i), transform.position, _quantity);
            }
        }
    }

    /// <summary>
    /// Uses the same rolls as SpawnDrops with _mult 1, but adds the items straight to the inventory
    /// instead of spawning them in the world.
    /// </summary>
    public void SpawnDropsAndPickUp()
    {
        for (int i = 0; i < itemPoolGroups.Length; i++)
        {
            if (Random.value < itemPoolGroups[i].probToSpawn)
            {
                float _fQuantity = Random.Range(itemPoolGroups[i].quantityToSpawn.x, itemPoolGroups[i].quantityToSpawn.y);
                _fQuantity *= mult_PropFromCrop * mult_IsTresure;

                int _quantity = Mathf.RoundToInt(_fQuantity + Mathf.RoundToInt(_fQuantity * 0.3f * UpgradesData.instance.GetUpgrade_Int(1)));

                if (_quantity >= 1)
                {
                    int _quantityOfSingleItemDrop = _quantity / itemPoolGroups[i].quantityItemDrops;
                    if (_quantityOfSingleItemDrop <= 0) _quantityOfSingleItemDrop = 1;

                    for (int fy = 0; fy < itemPoolGroups[i].quantityItemDrops; fy++)
                    {
                        InventoryManager.instance.AddItemToInv(GetItemInfo(i), _quantityOfSingleItemDrop, true);
                    }
                }
            }
        }
        if (isRock)
        {
            int _rockQuantity = UpgradesData.instance.GetUpgrade_Int(39);
            if (_rockQuantity >= 1)
            {
                InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[4], _rockQuantity, true);
            }
        }
    }

    public void InvokeStarFragment()
    {
        // Uses the biome index of the nearest IsleParentGenerator up the hierarchy.
        AmbienceEventsManager.instance.DoSpawnStar(GetComponentInParent<IsleParentGenerator>().biomeIndex);
    }
    /// <summary>
    /// Each of these methods unlocks one achievement by its name and id.
    /// </summary>
    public void ACH_BreakingATree()
    {
        SteamIntegration.instance.UnlockAchievement("This feels familiar", 9);
    }
    public void ACH_BreakingATomb()
    {
        SteamIntegration.instance.UnlockAchievement("That's not very respectful of you", 72);
    }
    public void ACH_BreakingABigMushroom()
    {
        SteamIntegration.instance.UnlockAchievement("Mario would have liked this", 73);
    }
    public void ACH_BreakingAStar()
    {
        SteamIntegration.instance.UnlockAchievement("Dreams shattered", 76);
    }
}
