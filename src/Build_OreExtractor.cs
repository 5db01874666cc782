/*
 * Runs an ore extractor that links to up to maxResources nearby compatible TakeOutResource props
 * and periodically makes each of them spawn drops. Every extraction spends one energy point, and
 * at zero the extractor stops until TryDoAction or ChargeByOthers adds energy. SetupDelay rescans
 * a 3-unit sphere and draws a line from the orb to each linked prop. canWork gates Update and is
 * set by the scan, by running out of energy and by charging.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Build_OreExtractor : MonoBehaviour
{
    [MinMaxSlider(1.0f, 30f)] public Vector2 timeToExtract;

    public float _timeToExtract;
    public int maxResources = 4;

    public int maxEnergy = 25;
    public int energy;

    public LayerMask solidMask;
    public LayerMask interactMask;
    public Image energyBar;
    public TextMeshProUGUI energyText;

    public Animator workAnim;

    public string[] compatiblePropNames;

    private HashSet<string> _compatiblePropNames;

    private GardenItem gardenItem;
    public List<TakeOutResource> resourcesNear = new List<TakeOutResource>();
    public LineRenderer[] lrArray;
    public Transform orbTrans;

    public bool canWork = true;
    public Interactable interactable;

    public Build_RangeConfig build_RangeConfig;

    private void Start()
    {
        // Fixes the shown range at 3, which matches the OverlapSphere radius in SetupDelay.
        build_RangeConfig.radius = 3f;

        gardenItem = GetComponent<GardenItem>();
        energy = maxEnergy;
        UpdateEnergyText();
        _compatiblePropNames = new HashSet<string>(compatiblePropNames);
    }

    private void Update()
    {
        if (!gardenItem.objectPlaced)
            return;
        if (!canWork)
            return;
        Update_Extracting();
    }

    public void Setup()
    {
        // The scan runs 0.1 seconds later through Invoke.
        Invoke("SetupDelay", 0.1f);
    }

    private void SetupDelay()
    {
        int index1 = 0;
        for (int i = 0; i < lrArray.Length; i++)
        {
            lrArray[i].gameObject.SetActive(false);
        }

        resourcesNear.Clear();
        // Each matching prop takes the next line renderer, so lrArray needs at least maxResources
        // entries for the indexing to stay in range.
        foreach (Collider collider in Physics.OverlapSphere(transform.position, 3f, interactMask))
        {
            TakeOutResource component = collider.GetComponent<TakeOutResource>();
            if (component != null)
            {
                if (_compatiblePropNames.Contains(component.propName))
                {
                    resourcesNear.Add(component);
                    lrArray[index1].gameObject.SetActive(true);
                    lrArray[index1].SetPosition(0, orbTrans.position);
                    lrArray[index1].SetPosition(1,
                        component.transform.position + new Vector3(0, 0.3f, 0));
                    index1++;
                }

                // The cap is checked only for colliders that carry a TakeOutResource.
                if (index1 >= maxResources)
                    break;
            }
        }

        // With no compatible prop in range, the extractor stays idle.
        canWork = index1 >= 1;
    }

    private void Update_Extracting()
    {
        if (resourcesNear.Count == 0)
            return;
        // _timeToExtract starts at its serialized value, and after each extraction a new interval
        // is drawn from timeToExtract.
        _timeToExtract -= Time.deltaTime;
        if (_timeToExtract <= 0.0)
        {
            _timeToExtract = Random.Range(timeToExtract.x, timeToExtract.y);
            for (int index = 0; index < resourcesNear.Count; index++)
            {
                // A destroyed prop stops the loop and triggers a rescan, which may turn canWork
                // back on. Props after it are skipped this cycle.
                if (resourcesNear[index] != null)
                    resourcesNear[index].SpawnDrops_Basic();
                else
                {
                    canWork = false;
                    SetupDelay();
                    break;
                }
            }

            workAnim.Play("Build_Work", -1, 0f);
            AudioManager2.instance.PlaySound_Local("Build_OreExtractor_Extract", transform.position, 1f, 10f);
            // Energy drops by one per extraction, however many props produced drops.
            energy--;
            if (energy <= 0)
                canWork = false;
            UpdateEnergyText();
        }
    }

    public void TryDoAction()
    {
        if (energy < maxEnergy)
        {
            energy++;
            canWork = true;
            // Reaching full energy sets canWork false and then rescans, and the rescan decides
            // canWork from whether props were found.
            if (energy >= maxEnergy)
            {
                canWork = false;
                SetupDelay();
            }

            UpdateEnergyText();
            UpdateKeyTips();
            InteractManager.instance.UpdateKeyTips();
            workAnim.Play("Build_Work", -1, 0f);
            AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
        }
    }

    private void UpdateEnergyText()
    {
        energyBar.fillAmount = energy / (float)maxEnergy;
        energyText.text = energy.ToString();
    }

    public void UpdateKeyTips()
    {
        // The hint is set only below full energy, so at full the earlier hint and autoClickerWorks
        // are left unchanged.
        if (energy < maxEnergy)
        {
            var translationIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Charge", "Charge");
            interactable.interactHint = translationIfNull;
            interactable.autoClickerWorks = true;
        }
    }

    public void ChargeByOthers()
    {
        if (energy >= maxEnergy)
            return;
        // Adds 20 percent of maxEnergy, rounded, which is 5 with the default of 25. Energy can
        // pass maxEnergy here, for example 24 + 5 = 29.
        energy += Mathf.RoundToInt(maxEnergy * 0.2f);
        canWork = true;
        if (energy >= maxEnergy)
        {
            canWork = false;
            SetupDelay();
        }

        UpdateEnergyText();
    }
}
