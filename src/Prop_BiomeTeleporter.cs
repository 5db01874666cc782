/*
 * Runs a monolith that takes the player's credits toward buying the next biome, using the same
 * pay-and-count-up steps as the expansion monolith. TryTeleport pays in only while nextBiomeBought
 * is false. When Lerp reaches maxPointsToBuyNextBiome, it marks the biome bought and sets
 * IslandsManager's maxBiomeIndex to the next biome's index. It then loads that biome's data and
 * removes the payment group. LoadData restores either the bought state or a partial payment, and
 * destroys the whole object when the island has no next biome. The particle group and the
 * interaction hint follow nextBiomeBought.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuataVo;
using TMPro;
using UnityEngine.UI;

public class Prop_BiomeTeleporter : MonoBehaviour
{
    #region VARIABLES

    [Header("EXTERNAL SETUP")]
    public int maxPointsToBuyNextBiome;
    public Prop_BiomeEspansionManager biomeEspansionManager;
    public TextMeshProUGUI pointsText;
    public Image progressBar;
    public Animator anim;
    public GameObject groupGO;
    public GameObject tickGO;
    public int currCreditsSpent;
    public int currCreditsSpentTarget;
    /// <summary>
    /// Active only once the next biome is bought, as set by UpdateParticles.
    /// </summary>
    public GameObject biomeUnlockParticlesGroup;
    public GameObject unlockBiomeParticlesPrefab;
    public Interactable interactable;

    public AudioSource sfx_AddPoints;

    [Header("PROPS MANAGEMENT")]
    public PropConfig propConfig;

    public GameObject[] modelMeshesFinal;
    [Header("AUTO-POPULATED VARIABLES")]
    [Space]
    public IsleParentGenerator isleParentGenerator;
    public float lerpDuration = 2f;
    [HideInInspector]
    public bool isAddingPoints;
    public bool canTP;
    #endregion

    #region START&UPDATE
    private void Start()
    {
        // After the purchase the payment group no longer exists, so the text isn't drawn.
        if (!isleParentGenerator.nextBiomeBought)
        {
            UpdateCredtisText();
        }

        UpdateParticles();
    }

    #endregion

    #region BUY NEW BIOME
    /// <summary>
    /// Only pays credits in; once the biome is bought, calls do nothing.
    /// </summary>
    public void TryTeleport()
    {
        if (!isleParentGenerator.nextBiomeBought) //start buying
        {
            AddPoints();
        }
    }

    void AddPoints() //add points to reach the goal and unlock a new island expansion
    {
        if (isAddingPoints) { return; }

        anim.Play("Hit", -1, 0f);

        if (PlayerGarden.instance.credits > 0) //if we have some credits, add them to island
        {
            // Example: price 5000, spent 4000, credits 3000 means only 1000 are removed and the
            // target becomes 5000.
            if (PlayerGarden.instance.credits + currCreditsSpent >= maxPointsToBuyNextBiome) //if this will give us enough to reach the goal, calculate the exact amount of credits
            {
                int _amountOfcreditsToAdd = maxPointsToBuyNextBiome - currCreditsSpent;
                PlayerGarden.instance.RemoveCredits(_amountOfcreditsToAdd);

                currCreditsSpentTarget = maxPointsToBuyNextBiome;
            }
            else //otherwise, just take every credit we have
            {
                // Example: price 5000, spent 0, credits 1200 gives a target of 1200 and leaves the
                // player with no credits.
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

    IEnumerator Lerp() // add points going to the target (currTime is going to the targetTime)
    {
        float timeElapsed = 0;
        float _currCreditsSpent = currCreditsSpent;

        int iterations;
        // Tick count matches the expansion monolith: one per credit, at most 20, spread over
        // lerpDuration.
        if (currCreditsSpentTarget - _currCreditsSpent < 20)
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
            // Rounds the interpolated float back to a whole credit each frame.
            currCreditsSpent = (Mathf.RoundToInt(Mathf.Lerp(_currCreditsSpent, currCreditsSpentTarget, timeElapsed / lerpDuration)));

            timeElapsed += Time.deltaTime;
            UpdateCredtisText();

            if (timeElapsed >= _timeElapsedMax)
            {
                _timeElapsedMax += timeElapsedMax;

                //sfx
                sfx_AddPoints.pitch = 1.5f + 1.5f * ((float)currCreditsSpent / (float)maxPointsToBuyNextBiome);
                sfx_AddPoints.Play();
            }
            yield return null;
        }
        // Sets the exact target, which the loop's last frame may fall short of.
        currCreditsSpent = currCreditsSpentTarget;

        if (currCreditsSpent >= maxPointsToBuyNextBiome)
        {
            // Set first so UpdateParticles and UpdateKeyTips below see the biome as bought.
            isleParentGenerator.nextBiomeBought = true;

            //UNLOCK NEXT BIOME
            IslandsManager.instance.maxBiomeIndex = isleParentGenerator.IPG_nextBiome.biomeIndex;

            //SFX

            AudioManager2.instance.PlaySound("Prop_ExpandBiome_Buy");

            //TASKS MANAGEMENT
            TasksManager.instance.FinishTask(4, -1, 1);
            anim.Play("Hit", -1, 0f);
            MusicManager.instance.AddVolume(10, 0.5f);
            // Removing the group and turning off interaction stop any further payments here.
            Destroy(groupGO);
            interactable.canInteract = false;

            UpdateParticles();

            Instantiate(unlockBiomeParticlesPrefab, transform.position, Quaternion.identity);

            //LOAD NEW BIOME
            isleParentGenerator.IPG_nextBiome.saveData_IPG.LoadData(false, true); //Load data manually because the automatic system wouldn't load not visible biomes
            // Runs after the next biome's data has been loaded.
            isleParentGenerator.IPG_nextBiome.ToggleIslandObjects(false);

            //UPDATE KEY TIPS TO PREVENT USER FROM BUYING THE BIOME AGAIN
            UpdateKeyTips();
            // The local hint is cleared before the InteractManager refresh runs.
            InteractManager.instance.UpdateKeyTips();
        }

        UpdateCredtisText();
        // Cleared last, after any purchase handling.
        isAddingPoints = false;
    }

    void UpdateCredtisText()
    {
        if (groupGO != null)
        {
            // Example: 1200 of 5000 fills the bar to 0.24.
            float _progressBarValue = (float)currCreditsSpent / maxPointsToBuyNextBiome;
            progressBar.fillAmount = _progressBarValue;

            string _text = currCreditsSpent.ParseInt() + "/" + maxPointsToBuyNextBiome.ParseInt();

            pointsText.text = _text;
        }
    }
    #endregion

    #region SAVE&LOAD
    public void SaveData()
    {
        // Per-island key, like the expansion monolith's, under its own name.
        propConfig.es3File.Save(propConfig.IG_NAME + propConfig.IG_BUILD_ID + "Prop_BiomeTeleporter_CurrCreditsSpent", currCreditsSpent);
    }

    public void LoadData()
    {
        isleParentGenerator = propConfig.IPG;
        UpdateParticles();

        // Bought with a next biome removes only the payment group. Bought with no next biome
        // removes the whole object.
        if (isleParentGenerator.nextBiomeBought)
        {
            if (isleParentGenerator.IPG_nextBiome != null)
            {
                Destroy(groupGO);
                interactable.canInteract = false;
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            // Falls back to 0 when nothing is saved, and the target starts equal to it.
            currCreditsSpent = propConfig.es3File.Load(propConfig.IG_NAME + propConfig.IG_BUILD_ID + "Prop_BiomeTeleporter_CurrCreditsSpent", 0);
            currCreditsSpentTarget = currCreditsSpent;
            CheckIfWeNeedThis(); //in case we are loading all the island in first instance, we want to destroy all next island teleporters
            UpdateKeyTips();
        }
    }

    public void CheckIfWeNeedThis()
    {
        if (isleParentGenerator.IPG_nextBiome == null) //if there's no next biome, destroy this gameobject
        {
            Destroy(this.gameObject);
        }
    }

    #endregion

    #region UTILS

    void UpdateParticles()
    {
        // Particles show only after the purchase.
        biomeUnlockParticlesGroup.SetActive(isleParentGenerator.nextBiomeBought);
    }

    public void UpdateKeyTips()
    {
        // The hint reads "Buy new biome" until the purchase, then empties.
        if (!isleParentGenerator.nextBiomeBought)
        {
            interactable.interactHint = "Buy new biome";
        }
        else
        {
            interactable.interactHint = "";
        }
    }

    /// <summary>
    /// Same outline toggle as the expansion monolith: 1.05 when on, 0 when off.
    /// </summary>
    public void ToggleOutline(bool _state)
    {
        if (_state)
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
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0);
            }
        }
    }

    #endregion
}
