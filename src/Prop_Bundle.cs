/*
 * A breakable skill jar. Setup_Bundle labels it from an upgrade and stores how many skills must
 * already be bought; that count gates the shield, the hits and the movement. While the gate is
 * met, Update drops the shield and uses physics forces to make the jar shy away from a nearby
 * player and drift back to its home point. The skill is unlocked either by striking the jar until
 * hits runs out (BreakJar, BreakJarByProjectile) or by depositing items. AddItems takes the items
 * from the inventory at once and spawns orbs; AddItemToBundle credits each orb and, debounced,
 * CheckIfItemsReady schedules BreakBundle once every count reaches zero, which grants the skill
 * and destroys the jar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PolyLabs;
using I2.Loc;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using JBooth.VertexPainterPro;
using FishNet;

public class Prop_Bundle : MonoBehaviour
{
    [Header("DEBUG")]
    public int bundleGroupIndex;
    public int bundleIndex;

    [Space]
    public BundleInfo bundleInfo;
    [Space]
    public UpgradeInfo upgradeInfo;

    /// <summary>
    /// Items still missing, index-parallel to bundleInfo.itemsNeededArray and bundleItemsArray; it
    /// only drops in AddItemToBundle, not when AddItems removes the items from the inventory.
    /// </summary>
    public int[] currQuantityLeft;

    [Space]

    public Renderer BundleRenderer;

    public UI_BundleItem[] bundleItemsArray;
    public TextMeshProUGUI skillNameText;
    public TextMeshProUGUI skillDescText;
    public DoSimpleTween doSimpleTween;
    public Interactable interactable;
    public GameObject unlockBiomeParticlesPrefab;

    

    public ParticleSystem breakingParticles;

    public AudioSource sfx_Breaking;

    public BundleOrb bundleOrb;

    public BundleBook bundleBook;

    public GameObject[] modelMeshesFinal;
    public GameObject skillShield;

    #region Orbs
    //State
    readonly List<BundleOrb> orbsInWorld = new List<BundleOrb>();
    #endregion
    private Rigidbody rb;

    /// <summary>
    /// hits counts the remaining strikes; Start replaces the inspector value with a random 3, 4 or
    /// 5, since Random.Range with ints excludes its upper bound.
    /// </summary>
    [Header("INFO")]
    public int hits = 5;
    public PropConfig propConfig;

    /// <summary>
    /// Home point: Update pulls the jar back to it and centres the player check on it; BreakJar can
    /// move it with GetFreePos.
    /// </summary>
    private Vector3 orinalPos;

    /// <summary>
    /// Skills-bought threshold checked by Update, BreakJar and BreakJarByProjectile; AddItems does
    /// not check it, so deposits work below it.
    /// </summary>
    public int numberOfSkillsNeededBought;

    void Start()
    {
        orinalPos = transform.position;
        rb = GetComponent<Rigidbody>();
        hits = Random.Range(3, 6);
    }

    void Update()
    {
        
        // Checked every frame, so the shield drops as soon as enough skills are bought elsewhere.
        if(UpgradesData.instance.GetTotalSkillsBought() >= numberOfSkillsNeededBought)
        {
            skillShield.SetActive(false);
            // Detection is centred on the home point rather than the current position, so a jar
            // that has drifted still reacts to a player standing where it belongs.
            Collider[] cols = Physics.OverlapSphere(orinalPos, 4f, LayerMask.GetMask(new string[] { "Player"}));
            Collider col = null;
            if(cols.Length >= 1)
            {
                col = cols[0];
                // Near home the jar is pushed away from a point 1 unit above the player; once it
                // is more than 0.25 away it is pulled back four times as hard, so it wobbles
                // around home instead of fleeing.
                if (Vector3.Distance(transform.position, orinalPos) <= 0.25f)
                {
                    Vector3 dir3 = (transform.position - (col.transform.position + new Vector3(0,1,0))).normalized;
                    rb.AddForce(dir3 * Time.deltaTime * 50);
                }
                else
                {
                    Vector3 dir5 = (orinalPos - transform.position).normalized;
                    rb.AddForce(dir5 * Time.deltaTime * 200);
                }
            }
            else
            {
                // With no player near, the 0.15 dead zone applies no force once the jar is close
                // to home.
                if(Vector3.Distance(transform.position, orinalPos) >= 0.15f)
                {
                    Vector3 dir4 = (orinalPos - transform.position).normalized;
                    rb.AddForce(dir4 * Time.deltaTime * 200);
                }
            }
            
        }
        else
        {
            skillShield.SetActive(true);
        }
    }

    public void Setup_Bundle(BundleInfo _bundleInfo, int _numberOfSkillsNeededBought)
    {
        bundleInfo = _bundleInfo;
        upgradeInfo = bundleInfo.upgradeInfo;

        BundleRenderer.material = upgradeInfo.upgradeBookMaterial;

        // Terms are built as "Upgrades/" plus the raw name, and the raw text is passed as the
        // fallback.
        string skillName3 = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + upgradeInfo.upgradeName, upgradeInfo.upgradeName);

        skillNameText.text = skillName3;

        string skillDesc3 = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + upgradeInfo.upgradeDesc, upgradeInfo.upgradeDesc);

        // Only replaceStats[0] is used, and it replaces every "$$"; e.g. "Deal $$ damage" with 20
        // shows 20 in orange bold.
        if (upgradeInfo.replaceStats.Length >= 1)
        {
            skillDesc3 = skillDesc3.Replace("$$", "<color=orange><b>" + upgradeInfo.replaceStats[0].ToString() + "</b></color>");
        }

        skillDescText.text = skillDesc3;

        numberOfSkillsNeededBought = _numberOfSkillsNeededBought;
    }

    /// <summary>
    /// Rebuilds the slots from scratch: it hides them all, then shows one per required item with
    /// its short-scale count, leaving it hidden when that count is zero or less. bundleItemsArray
    /// and currQuantityLeft must be at least as long as itemsNeededArray.
    /// </summary>
    private void UpdateQauntityLeft()
    {
        for(int i =0; i < bundleItemsArray.Length; i++)
        {
            bundleItemsArray[i].gameObject.SetActive(false);
        }

        for(int i2 = 0; i2 < bundleInfo.itemsNeededArray.Length; i2++)
        {
            bundleItemsArray[i2].gameObject.SetActive(true);
            ItemInfo itemInfo = bundleInfo.itemsNeededArray[i2].itemInfo;

            if (currQuantityLeft[i2] <= 0)
            {
                bundleItemsArray[i2].gameObject.SetActive(false);
            }
            else
            {
                bundleItemsArray[i2].Setup(ShortScale.ParseInt(currQuantityLeft[i2]), itemInfo.itemIcon);
            }
        }
    }

    /// <summary>
    /// One player strike. When the gate is met and strikes remain, it decrements hits, plays
    /// feedback and knocks the jar away from the player with a unit impulse. The strike that brings
    /// hits to 0 schedules BreakBundle after 0.15 s; later strikes do nothing because hits is no
    /// longer at least 1.
    /// </summary>
    public void BreakJar()
    {
        if (UpgradesData.instance.GetTotalSkillsBought() >= numberOfSkillsNeededBought)
        {
            if (hits >= 1)
            {
                hits -= 1;
                doSimpleTween.Tween();
                AudioManager2.instance.PlaySound_Local("Prop_BundleTryBreak", transform.position, 5f, 15f);
                AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 5f, 15f);
                AudioManager2.instance.PlaySound_Local("Prop_BundleBreakPart", transform.position, 5f, 15f);
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);
                rb.AddForce((transform.position - PlayerGarden.instance.transform.position).normalized, ForceMode.Impulse);
                CameraShake.instance.Add(0.2f, 0.2f, 0.1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

                // Relocation needs an island generator past biome 0. Each strike then has a 10%
                // chance to pick a new home and glide there over one second. It cancels any
                // running tween first, so moves don't stack.
                if(propConfig.IPG != null)
                {
                    if (Random.value <= 0.1f && propConfig.IPG.biomeIndex >= 1)
                    {
                        orinalPos = GetFreePos();
                        LeanTween.cancel(gameObject);
                        LeanTween.move(gameObject, orinalPos, 1f).setEase(LeanTweenType.easeInOutQuad);
                    }
                }
                

                if (hits <= 0)
                {
                    AudioManager2.instance.PlaySound_Local("Prop_BundleBreak2", transform.position, 1f, 5f);
                    PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 0.5f, 0), 10);
                    CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                    Invoke("BreakBundle", 0.15f);
                }
            }
        }
        else
        {
            string key = LocalizationManager.GetTranslation_TermIfNull("Actions/Upgrade more skills!", "Upgrade more skills!");
            // Shows progress as [bought/needed], e.g. [3/5].
            InventoryManager.instance.AddChatlog(key + " <color=grey>[</color><color=yellow>" + UpgradesData.instance.GetTotalSkillsBought().ToString() + "</color><color=grey>/" + numberOfSkillsNeededBought.ToString() + "]</color>", Color.red);
            doSimpleTween.Tween();
            AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 5f, 15f);
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    /// <summary>
    /// Tries up to 50 random spots within ±5 units on x and z. A spot is taken when a 10-unit
    /// downward ray hits a Solid, Floor, Build or Water layer and nothing of those layers lies
    /// within 0.5 of the sample point. The result is the hit point, possibly lifted. If every try
    /// fails, the current position is returned. It reads propConfig.IPG, which BreakJar null-checks
    /// before calling.
    /// </summary>
    public Vector3 GetFreePos()
    {
        Vector3 pos = transform.position;

        bool hadUpperLayers = false;

        for (int i = 0; i < 50; i++)
        {
            float dist = 5;

            Vector3 randomDist = new Vector3(Random.Range(-dist, dist), 0, Random.Range(-dist, dist));

            RaycastHit raycastHit;
            if (Physics.Raycast(transform.position + randomDist, -Vector3.up, out raycastHit, 10f, LayerMask.GetMask(new string[] { "Solid", "Floor", "Build", "Water" })))
            {
                if (Physics.OverlapSphere(transform.position + randomDist, 0.5f, LayerMask.GetMask(new string[] { "Solid", "Floor", "Build", "Water" })).Length == 0)
                {
                    // The lift needs a hit on layer 4 or an island past biome 0, plus an upward
                    // 10-unit ray that finds nothing; e.g. a floor hit at y = 2 with open space
                    // above can give y = 2 + 3.4.
                    if (raycastHit.collider.gameObject.layer == 4 || propConfig.IPG.biomeIndex >= 1)
                    {
                        if (!Physics.Raycast(transform.position + randomDist, Vector3.up, 10f, LayerMask.GetMask(new string[] { "Solid", "Floor", "Build", "Water" })))
                        {
                            hadUpperLayers = true;
                        }
                        
                    }

                    Vector3 lowerPos = Vector3.zero;
                    if (hadUpperLayers)
                    {
                        lowerPos = new Vector3(0, Random.Range(1f, 5f), 0);
                    }

                    pos = raycastHit.point + lowerPos;

                    break;
                    
                }
            }
        }

        return pos;
    }

    /// <summary>
    /// Projectile hit: subtracting 999 means one hit breaks a gated-open jar that has strikes left,
    /// and it schedules BreakBundle at once. hits goes negative, which blocks later BreakJar calls.
    /// Unlike BreakJar, it never relocates the jar, and below the gate it logs nothing.
    /// </summary>
    public void BreakJarByProjectile()
    {
        if (UpgradesData.instance.GetTotalSkillsBought() >= numberOfSkillsNeededBought)
        {
            if (hits >= 1)
            {
                hits -= 999;
                doSimpleTween.Tween();
                AudioManager2.instance.PlaySound_Local("Prop_BundleTryBreak", transform.position, 5f, 15f);
                AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 5f, 15f);
                AudioManager2.instance.PlaySound_Local("Prop_BundleBreakPart", transform.position, 5f, 15f);
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);
                rb.AddForce((transform.position - PlayerGarden.instance.transform.position).normalized, ForceMode.Impulse);

                AudioManager2.instance.PlaySound_Local("Prop_BundleBreak2", transform.position, 1f, 5f);
                PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 0.5f, 0), 10);
                CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                Invoke("BreakBundle", 0.15f);
            }
        }
        else
        {
            doSimpleTween.Tween();
            AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 5f, 15f);
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    /// <summary>
    /// Deposits carried items. It refuses while any orb from an earlier deposit is still in
    /// orbsInWorld, because counts only drop on arrival and a second press could over-take items.
    /// If the player holds at least one of any required item, each item is removed from the
    /// inventory at once, capped at what its slot still needs, and sent as orbs.
    /// </summary>
    public void AddItems()
    {
        if(orbsInWorld.Count >= 1)
        {
            return;
        }

        doSimpleTween.Tween();
        bool hasItem = false;

        for (int i = 0; i < bundleInfo.itemsNeededArray.Length; i++)
        {
            ItemInfo itemInfo = bundleInfo.itemsNeededArray[i].itemInfo;
            if (InventoryManager.instance.itemsInInv[itemInfo.itemID] >= 1)
            {
                AudioManager2.instance.PlaySound("Cancel");
                hasItem = true;
                break;
            }
        }


        if (hasItem == true)
        {
            for (int i = 0; i < bundleInfo.itemsNeededArray.Length; i++)
            {
                ItemInfo itemInfo = bundleInfo.itemsNeededArray[i].itemInfo;

                //if you have more than needed, fill till required is needed
                if (InventoryManager.instance.itemsInInv[itemInfo.itemID] >= currQuantityLeft[i])
                {
                    int removeItems = currQuantityLeft[i];
                    InventoryManager.instance.RemoveItemFromInv_NoUpdate(itemInfo, removeItems);
                    InventoryManager.instance.UpdateItemNameQuantity();

                    // Large amounts are batched: SpawnOrbs sends 10 orbs of removeItems / 10, plus
                    // one immediate orb of removeItems % 10. E.g. 37 gives ten of 3 and one of 7,
                    // totalling 37; 40 gives ten of 4 and a remainder orb carrying 0. Ten or fewer
                    // items get one orb each.
                    if (removeItems > 10)
                    {
                        int finalCountRem = removeItems % 10;


                        StartCoroutine(SpawnOrbs(i, removeItems));

                        BundleOrb bundleOrb2 = Instantiate(bundleOrb, PlayerGarden.instance.transform.position, Quaternion.identity);
                        bundleOrb2.SetupOrb(this, i, bundleItemsArray[i].transform.position, finalCountRem, itemInfo.itemIcon);
                        orbsInWorld.Add(bundleOrb2);
                    }
                    else
                    {
                        for (int i2 = 0; i2 < removeItems; i2++)
                        {
                            AudioManager2.instance.PlaySound("Prop_BundleOrbSpawn");
                            BundleOrb bundleOrb2 = Instantiate(bundleOrb, PlayerGarden.instance.transform.position, Quaternion.identity);
                            bundleOrb2.SetupOrb(this, i, bundleItemsArray[i].transform.position, 1, itemInfo.itemIcon);
                            orbsInWorld.Add(bundleOrb2);
                        }
                    }



                }
                else //fill whole storage
                {
                    // Not enough to finish the slot, so it takes everything held and splits it
                    // into orbs the same way.
                    int removeItems = InventoryManager.instance.itemsInInv[itemInfo.itemID];

                    InventoryManager.instance.RemoveItemFromInv_NoUpdate(itemInfo, removeItems);
                    InventoryManager.instance.UpdateItemNameQuantity();

                    if (removeItems > 10)
                    {
                        int finalCountRem = removeItems % 10;

                        StartCoroutine(SpawnOrbs(i, removeItems));

                        BundleOrb bundleOrb2 = Instantiate(bundleOrb, PlayerGarden.instance.transform.position, Quaternion.identity);
                        bundleOrb2.SetupOrb(this, i, bundleItemsArray[i].transform.position, finalCountRem, itemInfo.itemIcon);
                        orbsInWorld.Add(bundleOrb2);
                    }
                    else
                    {
                        for (int i2 = 0; i2 < removeItems; i2++)
                        {
                            AudioManager2.instance.PlaySound("Prop_BundleOrbSpawn");
                            BundleOrb bundleOrb2 = Instantiate(bundleOrb, PlayerGarden.instance.transform.position, Quaternion.identity);
                            bundleOrb2.SetupOrb(this, i, bundleItemsArray[i].transform.position, 1, itemInfo.itemIcon);
                            orbsInWorld.Add(bundleOrb2);
                        }
                    }
                }

            }
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
        }

    }

    /// <summary>
    /// Spawns the 10 equal batches 0.1 s apart at the player, each aimed at the item's slot; the
    /// icon comes from the slot's image rather than from ItemInfo.
    /// </summary>
    IEnumerator SpawnOrbs(int _itemIndex, int _removeItems)
    {
        for (int i = 0; i < 10; i++)
        {
            
            AudioManager2.instance.PlaySound("Prop_BundleOrbSpawn");
            BundleOrb bundleOrb = Instantiate(this.bundleOrb, PlayerGarden.instance.transform.position, Quaternion.identity);
            bundleOrb.SetupOrb(this, _itemIndex, bundleItemsArray[_itemIndex].transform.position, _removeItems / 10, bundleItemsArray[_itemIndex].itemIcon.sprite);
            orbsInWorld.Add(bundleOrb);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Once every slot is at or below zero (or there are none), it starts the breaking particles
    /// and sound, then runs BreakBundle after 1 s.
    /// </summary>
    private void CheckIfItemsReady()
    {
        int countReady = 0;
        for (int i2 = 0; i2 < currQuantityLeft.Length; i2++)
        {
            if (currQuantityLeft[i2] <= 0)
            {
                countReady++;
            }
        }

        //BreakBundle
        if (countReady >= currQuantityLeft.Length)
        {
            breakingParticles.Play();
            sfx_Breaking.Play();
            Invoke("BreakBundle", 1f);
        }
    }

    /// <summary>
    /// Grants the skill: raises its tier by one, marks it unlocked, fires the upgrade's update
    /// event and gives audiovisual and chat feedback. It unlocks achievements at 1, 8, 25 and 50
    /// total unlocked skills, and several can fire at once, e.g. at 25 the first three. Then it
    /// destroys the jar.
    /// </summary>
    void BreakBundle()
    {
        PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 2, 0), 1);

        UpgradesData.instance.skillsTiers[upgradeInfo.upgradeIndex] += 1;

        AudioManager2.instance.PlaySound_Local("Prop_BundleBreakPart", transform.position, 1f, 5f);
        AudioManager2.instance.PlaySound("Prop_BundleGainSkill");
        Instantiate(unlockBiomeParticlesPrefab, transform.position, Quaternion.identity);
        CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

        UpgradesData.instance.skillsUnlocked[bundleInfo.upgradeInfo.upgradeIndex] = true;
        upgradeInfo.onUpdateSkillEvent.Invoke();

        MusicManager.instance.AddVolume(10, 0.5f);

        // Clears the prop info only when this jar is the one currently targeted, so another prop's
        // info isn't wiped.
        if (InteractManager.instance.interactable == interactable)
        {
            InteractManager.instance.ResetPropNameInfo();
        }

        string key = LocalizationManager.GetTranslation_TermIfNull("Actions/SKILL UNLOCKED!", "SKILL UNLOCKED!");
        string skillName = LocalizationManager.GetTranslation_TermIfNull("Upgrades/" + upgradeInfo.upgradeName, upgradeInfo.upgradeName);

        InventoryManager.instance.AddChatlog(key + " <color=green>" + skillName + "</color>", Color.yellow);

        int totalSkills = UpgradesData.instance.GetTotalSkillsUnlocked();

        if(totalSkills >= 1)
        {
            SteamIntegration.instance.UnlockAchievement("Apprentice", 5);
        }

        if (totalSkills >= 8)
        {
            SteamIntegration.instance.UnlockAchievement("Novice", 6);
        }

        if (totalSkills >= 25)
        {
            SteamIntegration.instance.UnlockAchievement("Journeyman", 7);
        }

        if (totalSkills >= 50)
        {
            SteamIntegration.instance.UnlockAchievement("Master", 8);
        }

        Destroy(gameObject);

    }

    /// <summary>
    /// Credits an arriving orb. Removing it from orbsInWorld lets AddItems run again once all orbs
    /// have landed. It lowers the slot's count and clamps it at zero while hiding the slot.
    /// </summary>
    public void AddItemToBundle( BundleOrb _bundleOrb, int _itemIndex, int _quantity)
    {
        AudioManager2.instance.PlaySound_Local("Prop_BundleOrbPickup", transform.position, 1f, 5f);

        orbsInWorld.Remove(_bundleOrb);
        currQuantityLeft[_itemIndex] = currQuantityLeft[_itemIndex] - _quantity;
        bundleItemsArray[_itemIndex].UpdateText(ShortScale.ParseInt(currQuantityLeft[_itemIndex]));

        if (currQuantityLeft[_itemIndex] <= 0)
        {
            currQuantityLeft[_itemIndex] = 0;
            bundleItemsArray[_itemIndex].gameObject.SetActive(false);
        }

        // Debounce: each arrival pushes the check 0.1 s later, so a burst of orbs leads to one
        // check after the last lands.
        CancelInvoke("CheckIfItemsReady");
        Invoke("CheckIfItemsReady", 0.1f);
    }

    public void UpdateKeyTips()
    {
        string break2 = LocalizationManager.GetTranslation_TermIfNull("Actions/Break", "Break");
        interactable.interactHint = break2;
    }

    /// <summary>
    /// Renderer.material gives each mesh its own material instance, so the outline change affects
    /// only this jar.
    /// </summary>
    public void ToggleOutline(bool _state)
    {
        if (_state == true)
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 1.05f);
            }
        }
        else
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0f);
            }
        }
    }

    public void SaveData()
    {

    }

    /// <summary>
    /// Loading removes this bundle instead of restoring its state.
    /// </summary>
    public void LoadData()
    {
        Destroy(gameObject);
    }
}
