/*
 * Slowly stores chlorophyll based on compatible props nearby and hands it all out when collected.
 * Every random interval within timeToExtract, it counts up to three compatible props within 3
 * units and adds that count to currItemsStored, capped at maxCapacity. Reaching the cap plays the
 * filled sound and stops work. TryDoAction spawns one item per stored unit, clears the store and
 * restarts work.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class Build_ChlorophyllExtractorManual : MonoBehaviour
{

    public GameObject capacityGO;
    public Image craftingItemCircleBar;
    public TextMeshProUGUI quantityCraftedText;
    public Image timeToExtractBar;
    public AudioSource sfx_Filled;

    public Animator workAnim;

    public bool canWork = true;
    [MinMaxSlider(1f, 30f)]
    public Vector2 timeToExtract;
    public float _timeToExtract;
    float _maxTimeToExtract;
    private HashSet<string> _compatiblePropNames;
    public string[] compatiblePropNames;

    public ItemInfo chlorophyllItemInfo;

    private GardenItem gardenItem;

    public Interactable interactable;
    public float maxCapacity = 25;
    public int currItemsStored;

    public LayerMask interactMask;

    public Build_RangeConfig build_RangeConfig;
    // Start is called before the first frame update
    void Start()
    {
        build_RangeConfig.radius = 3;
        gardenItem = GetComponent<GardenItem>();
        _compatiblePropNames = new HashSet<string>(compatiblePropNames);
        // The full interval is kept separately, so the progress bar can show the fraction of the
        // current interval already elapsed.
        _maxTimeToExtract = Random.Range(timeToExtract.x, timeToExtract.y);
        _timeToExtract = _maxTimeToExtract;
    }

    // Update is called once per frame
    void Update()
    {
        if (!canWork)
        {
            return;
        }
        if (!gardenItem.objectPlaced)
        {
            return;
        }
        _timeToExtract -= Time.deltaTime;
        //Update feedback
        timeToExtractBar.fillAmount = (_maxTimeToExtract - _timeToExtract) / _maxTimeToExtract;
        if (_timeToExtract <= 0)
        {
            _maxTimeToExtract = Random.Range(timeToExtract.x, timeToExtract.y);
            _timeToExtract = _maxTimeToExtract;
            int closeResources = 0;
            var allResources = Physics.OverlapSphere(transform.position, 3f, interactMask);
            foreach (var col in allResources)
            {
                var _takeOutResource = col.GetComponent<TakeOutResource>();
                if (_takeOutResource != null)
                {
                    if (_compatiblePropNames.Contains(_takeOutResource.propName))
                    {
                        closeResources++;
                        // At most three props count per interval, so five nearby props still add
                        // only 3.
                        if (closeResources >= 3)
                        {
                            break;
                        }
                    }
                }
            }
            if (closeResources >= 1)
            {
                currItemsStored += closeResources;
                // Caps the store at maxCapacity; with 24 stored and 3 found, the store becomes 25,
                // not 27.
                if (currItemsStored >= maxCapacity)
                {
                    currItemsStored = (int)maxCapacity;
                }
                // maxCapacity is a float, so this division does not truncate; 10 of 25 fills 0.4.
                craftingItemCircleBar.fillAmount = (currItemsStored) / maxCapacity;
                quantityCraftedText.text = currItemsStored.ToString("F0");
                capacityGO.SetActive(true);
                workAnim.Play("Build_Work");
                AudioManager2.instance.PlaySound_Local("Build_ChlorophyllExtractor_Extract", transform.position, 3f, 5f);
                // At capacity, Update returns early until collection, which freezes the timer and
                // the progress bar.
                if (currItemsStored >= maxCapacity)
                {
                    sfx_Filled.Play();
                    canWork = false;
                }
            }
        }
    }

    public void TryDoAction()
    {
        if (currItemsStored >= 1)
        {
            AudioManager2.instance.PlaySound("Build_SoilMiner_TakeItems");
            // Spawns one prefab per stored unit in a loop rather than one stack of
            // currItemsStored.
            for (int i = 0; i < currItemsStored; i++)
            {
                ItemList.instance.SpawnItemPrefab(chlorophyllItemInfo, transform.position);
            }
            workAnim.Play("Build_Work");
            currItemsStored = 0;
            craftingItemCircleBar.fillAmount = (0) / maxCapacity;
            quantityCraftedText.text = currItemsStored.ToString("F0");
            capacityGO.SetActive(false);
            canWork = true;
        }
    }

    /// <summary>
    /// Sets the hint only when something is stored; otherwise the previous hint and
    /// autoClickerWorks stay as they were.
    /// </summary>
    public void UpdateKeyTips()
    {
        if (currItemsStored >= 1)
        {
            var str1 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
            interactable.interactHint = str1;
            interactable.autoClickerWorks = true;
        }
    }
}
