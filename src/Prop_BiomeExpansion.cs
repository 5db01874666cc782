/*
 * Runs a monolith that takes the player's credits in payments until it reaches a price, then
 * raises the island's expansion level. TryExpand takes as many credits as the player has, capped
 * at what is still owed. It then starts Lerp, which counts the shown amount up to the new total
 * while updating the text, the bar and a sound that rises in pitch. When the total reaches
 * maxPoints, Lerp raises isleParentGenerator.expansionLevel, rebuilds the island parts and resets
 * the counters. It then either sets the next price or, at the last level, removes the payment
 * group. isAddingPoints blocks new payments while Lerp runs, and SetupNewPrice does nothing until
 * LoadData has taken isleParentGenerator from propConfig.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuataVo;
using TMPro;
using UnityEngine.UI;

public class Prop_BiomeExpansion : MonoBehaviour
{
    #region VARIABLES

    [Header("EXTERNAL SETUP")]
    public Prop_BiomeEspansionManager biomeEspansionManager;
    /// <summary>
    /// Price of the next expansion, overwritten by SetupNewPrice. It is also the divisor for the
    /// progress bar and the sound pitch.
    /// </summary>
    public int maxPoints;
    public TextMeshProUGUI pointsText;
    public Image progressBar;
    public Animator anim;
    public GameObject groupGO;
    public GameObject tickGO;
    /// <summary>
    /// The amount on display, moved toward currCreditsSpentTarget by Lerp. The target holds the
    /// credits already taken from the player.
    /// </summary>
    public int currCreditsSpent;
    public int currCreditsSpentTarget;
    public GameObject unlockBiomeParticlesPrefab;
    /// <summary>
    /// UpdateRings shows expansionLevel + 1 of these, so the array needs at least that many
    /// entries.
    /// </summary>
    public MeshRenderer[] ringsMeshList;

    public AudioSource sfx_AddPoints;

    public GameObject[] modelMeshesFinal;

    [Header("PROPS MANAGEMENT")]
    public PropConfig propConfig;

    [Header("AUTO-POPULATED VARIABLES")]
    [Space]
    public IsleParentGenerator isleParentGenerator;
    /// <summary>
    /// Each payment animation lasts this many seconds, however many credits it adds.
    /// </summary>
    public float lerpDuration = 1.5f;
    bool isAdding;
    [HideInInspector]
    public bool isAddingPoints;
    public Interactable interactable;

    #endregion

    #region START&UPDATE

    private void Start()
    {
        SetupNewPrice();
        UpdateCredtisText();
        UpdateRings();
    }

    private void Update()
    {

    }

    #endregion

    #region BUY BIOME EXPANSION

    public void TryExpand()
    {
        AddPoints();
    }

    void AddPoints() //add points to reach the goal and unlock a new island expansion
    {
        if (isAddingPoints) { return; }

        // The hit animation plays on every attempt that isn't blocked, even when the player has no
        // credits.
        anim.Play("Hit", -1, 0f);

        if(PlayerGarden.instance.credits > 0) //if we have some credits, add them to island
        {
            // Example: maxPoints 100, spent 70, credits 50 gives 120 >= 100. So only 30 are
            // removed, the target becomes 100 and the player keeps 20.
            if(PlayerGarden.instance.credits + currCreditsSpent >= maxPoints) //if this will give us enough to reach the goal, calculate the exact amount of credits
            {
                int _amountOfcreditsToAdd = maxPoints - currCreditsSpent;
                PlayerGarden.instance.RemoveCredits(_amountOfcreditsToAdd);

                currCreditsSpentTarget = maxPoints;
            }
            else //otherwise, just take every credit we have
            {
                // Example: maxPoints 100, spent 10, credits 25 gives a target of 35, and the
                // player's credits drop to 0.
                int _amountOfcreditsToAdd = PlayerGarden.instance.credits;
                PlayerGarden.instance.RemoveCredits(_amountOfcreditsToAdd);

                currCreditsSpentTarget += _amountOfcreditsToAdd;
            }

            StartCoroutine(Lerp());
            isAddingPoints = true;
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    /// <summary>
    /// Takes the shown amount from its value at the start to the target over lerpDuration, then
    /// handles reaching the goal. The starting value is kept as a float for Mathf.Lerp.
    /// </summary>
    IEnumerator Lerp() // add points going to the target (currTime is going to the targetTime)
    {
        float timeElapsed = 0;
        float _currCreditsSpent = currCreditsSpent;

        int iterations;
        // Sets the number of sound ticks: one per credit, capped at 20. Example: a gap of 7 gives
        // 7 ticks, one every 1.5 / 7 ≈ 0.21 s, while a gap of 500 gives 20 ticks every 0.075 s.
        if(currCreditsSpentTarget - _currCreditsSpent < 20)
        {
            iterations = Mathf.RoundToInt(currCreditsSpentTarget - _currCreditsSpent);
        }
        else
        {
            iterations = 20;
        }

        float timeElapsedMax = lerpDuration / iterations;
        float _timeElapsedMax = timeElapsedMax;

        while (timeElapsed < lerpDuration)
        {
            // The value is computed before timeElapsed advances, so the first frame shows the
            // starting amount.
            currCreditsSpent = (Mathf.RoundToInt(Mathf.Lerp(_currCreditsSpent, currCreditsSpentTarget, timeElapsed / lerpDuration)));

            timeElapsed += Time.deltaTime;
            UpdateCredtisText();

            // Plays one tick each time another interval has passed. The pitch goes from 1.5 at
            // empty to 3 at full, e.g. 50/100 gives 2.25.
            if (timeElapsed >= _timeElapsedMax)
            {
                _timeElapsedMax += timeElapsedMax;

                //sfx
                sfx_AddPoints.pitch = 1.5f + 1.5f * ((float)currCreditsSpent / (float)maxPoints);
                sfx_AddPoints.Play();
            }
            yield return null;
        }
        // The loop stops before the fraction reaches 1, so the exact target is set here.
        currCreditsSpent = currCreditsSpentTarget;

        if (currCreditsSpent >= maxPoints) //if we have reached the goal
        {
            //reset values, manage prices increase and unlock new expansion
            AudioManager2.instance.PlaySound("Prop_ExpandBiome_Buy");

            // The level is raised before UpdateIslandParts, UpdateRings and SetupNewPrice, so they
            // all work from the new level.
            isleParentGenerator.expansionLevel++;
            anim.Play("Hit", -1, 0f);
            currCreditsSpent = 0;
            currCreditsSpentTarget = 0;

            isleParentGenerator.UpdateIslandParts();
            MusicManager.instance.AddVolume(10, 0.5f);

            UpdateRings();

            //particles
            Instantiate(unlockBiomeParticlesPrefab, transform.position, Quaternion.identity);

            //TASKS MANAGEMENT
            TasksManager.instance.FinishTask(4, -1, 1);

            //ACHIEVEMENTS MANAGEMENT
            SteamIntegration.instance.UnlockAchievement("Expansionist", 36);//AchievementType.Expansionist
            
            //CHECK IF THE FINAL EXPANSION MONOLITH WAS BOUGHT
            if (isleParentGenerator.expansionLevel >= isleParentGenerator.isleGenerators.Count - 1)
            {
                // The last level is isleGenerators.Count - 1. With 4 generators, level 3 ends the
                // expansions, the payment group is destroyed and the object itself stays.
                SteamIntegration.instance.UnlockAchievement("It doesn't grow more, sorry", 37);//AchievementType.FullExpansion

                Destroy(groupGO); //let the monolith be where it is the level
                interactable.canInteract = false;
            }
            else
            {
                // The counters were reset above, so the next price starts from zero spent.
                SetupNewPrice();
            }

            biomeEspansionManager.CheckMonolithState();
        }

        UpdateCredtisText();
        // Cleared only after all goal handling, so no new payment can start part-way through it.
        isAddingPoints = false;
    }

    void UpdateCredtisText()
    {
        // Skips the update once the group has been destroyed, since Unity reports destroyed
        // objects as null.
        if (groupGO != null)
        {
            // Example: 35 spent of 100 fills the bar to 0.35.
            float _progressBarValue = (float)currCreditsSpent / maxPoints;
            progressBar.fillAmount = _progressBarValue;

            string _text = currCreditsSpent.ParseInt() + "/" + maxPoints.ParseInt();

            pointsText.text = _text;
        }
    }

    #endregion

    #region POINTS MANAGEMENT

    /// <summary>
    /// Recomputes the price and redraws the display for callers outside this class.
    /// </summary>
    public void UpdateExpansionPrice()
    {
        SetupNewPrice();
        UpdateCredtisText();
    }
    #endregion

    #region SAVE&LOAD

    public void SaveData()
    {
        // The key joins IG_NAME and IG_BUILD_ID, so each island keeps its own amount. Only the
        // displayed count is saved.
        propConfig.es3File.Save(propConfig.IG_NAME + propConfig.IG_BUILD_ID + "Prop_BiomeExpansion_CurrCreditsSpent", currCreditsSpent);
    }

    public void LoadData()
    {
        // The generator comes from propConfig here, and every call below depends on it.
        isleParentGenerator = propConfig.IPG;
        isleParentGenerator.UpdateIslandParts();
        UpdateRings();

        // Same final-level test as in Lerp. A monolith already at its last level loads no saved
        // amount.
        if(isleParentGenerator.expansionLevel >= isleParentGenerator.isleGenerators.Count -1)
        {
            Destroy(groupGO); //let the monolith be where it is the level
            interactable.canInteract = false;
        }
        else
        {
            // Falls back to 0 when no key exists. The target is set equal to it so the next
            // payment adds on top of the saved amount.
            currCreditsSpent = propConfig.es3File.Load(propConfig.IG_NAME + propConfig.IG_BUILD_ID + "Prop_BiomeExpansion_CurrCreditsSpent", 0);
            currCreditsSpentTarget = currCreditsSpent;
        }

        isleParentGenerator.currExpansionMonolith = biomeEspansionManager;
    }

    #endregion

    #region UTILS

    void SetupNewPrice()
    {
        // Without a generator, maxPoints keeps the value it already has.
        if (isleParentGenerator == null) { return; }

        // The price is that of part expansionLevel + 1. If that part doesn't exist, maxPoints
        // stays unchanged.
        if (isleParentGenerator.expansionLevel + 1 < isleParentGenerator.biomeInfo.islePartsArray.Length)
        {
            // Example: pointsToBuyPart 1000 with upgrade 44 at 2 gives 1000 × (1 − 0.2) = 800, and
            // the int cast drops any fraction.
            maxPoints = (int)( isleParentGenerator.biomeInfo.islePartsArray[isleParentGenerator.expansionLevel + 1].pointsToBuyPart * (1-(0.1f * UpgradesData.instance.GetUpgrade_Int(44)))); //use the next biome price but minus part of it because of the monument upgrades we get
        }
    }

    /// <summary>
    /// Hides every ring, then shows the first expansionLevel + 1. Level 2 shows rings 0 to 2.
    /// </summary>
    void UpdateRings()
    {
        for(int i = 0; i < ringsMeshList.Length; i++)
        {
            ringsMeshList[i].enabled = false;
        }

        for(int i = 0; i < isleParentGenerator.expansionLevel + 1; i++)
        {
            ringsMeshList[i].enabled = true;
        }
    }

    /// <summary>
    /// Sets _OutlineScale to 1.05 when on and 0 when off on each model mesh, through each
    /// renderer's own material instance.
    /// </summary>
    public void ToggleOutline(bool _state)
    {
        if (_state)
        {
            for(int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 1.05f);
            }
        }
        else
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0);
            }
        }
    }
    #endregion
}
