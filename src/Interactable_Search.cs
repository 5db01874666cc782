/*
 * Turns an object into a searchable container that yields items while the player holds the
 * interaction. Start rolls how many items it holds and splits maxTimeOfSearch evenly among them.
 * Update advances the timers only while TryBreak(true) is active, spawning an item each interval
 * and finishing once all are found. A non-zero keysNeeded is paid once from the player's money
 * before searching starts. Finishing disables the collider and interaction, resets the camera and
 * movement, adds rage to the enemy if one exists and makes a noise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Interactable_Search : MonoBehaviour
{
    public UnityEvent onFinishSearchEvent;

    [Header("Settings")]
    public float maxTimeOfSearch = 10;
    public int volumeIntensityFound = 10;
    public int keysNeeded;
    [MinMaxSlider(1, 20)]
    public Vector2 minMaxQuantity = new Vector2(2, 3);
    private float timeToFindObject;    
    private float currTimeToFind;
    private float currTimeTotal;
    public string foundSound;
    public GameObject foundParticles;
    private int currItemsIn;

    [Header("References")]
    public AudioSource sfx_UseKey;
    public GameObject keysGroup;
    public TextMeshProUGUI keysText;
    public Image breakBar;
    public Item[] itemInfoToSpawn;
    public Vector3 offsetToSpawn;
    private bool playerIsBreaking;
    private bool canKeepSearching = true;
    private int currItemsFound;
    private Interactable interactable;
    private bool bought;
    private BoxCollider boxColl;

    void Start()
    {
        interactable = GetComponent<Interactable>();
        boxColl = GetComponent<BoxCollider>();
        this.canKeepSearching = true;
        currItemsIn = Mathf.RoundToInt(Random.Range(minMaxQuantity.x, minMaxQuantity.y));
        // An even split: with maxTimeOfSearch at 10 and 2 items, one is found every 5 seconds.
        timeToFindObject = (maxTimeOfSearch / currItemsIn);
        currTimeToFind = 0;
        currTimeTotal = 0;
    }

    private void Update()
    {
        if (playerIsBreaking && canKeepSearching)
        {
            currTimeToFind += Time.deltaTime;
            // currTimeTotal drives the crosshair fill. Like currTimeToFind, it is not reset when
            // the player lets go, so an interrupted search resumes where it stopped.
            currTimeTotal += Time.deltaTime;
            PlayerInteract.instance.SetCrosshairFill(currTimeTotal / maxTimeOfSearch);

            if (currTimeToFind >= timeToFindObject)
            {
                currItemsFound++;

                currTimeToFind = 0;

                SpawnPrefab();

                // With 2 items, the second find at 10 seconds ends the search, just as the fill
                // reaches 1.
                if (currItemsFound >= currItemsIn)
                {
                    boxColl.enabled = false;
                    onFinishSearchEvent.Invoke();
                    canKeepSearching = false;
                    PlayerInteract.instance.SetCrosshairFill(0);

                    interactable.canClickInteract = false;
                    interactable.canInteract = false;
                    PlayerInteract.instance.SetCameraZoom(1, 10);
                    PlayerMovement.instance.inActivity = false;

                    if (DungeonGenerator.instance.herEnemyAI != null)
                    {
                        DungeonGenerator.instance.herEnemyAI.AddRage(1);
                    }
                    PlayerMental.instance.AddSoundIntensity(transform.position, 16);
                }

            }

        }
    }

    public void TryBreak(bool _state)
    {        
        if (!canKeepSearching) return;

        if (_state)
        {
            // keysNeeded is compared with the player's money and subtracted from it, and bought
            // stops a second charge on later presses. Too little money returns before any zoom or
            // movement lock.
            if (!bought && keysNeeded != 0)
            {
                if (PlayerHealth.instance.money >= keysNeeded)
                {
                    bought = true;
                    keysGroup.SetActive(false);
                    sfx_UseKey.Play();
                    PlayerHealth.instance.AddMoney(-keysNeeded);
                }
                else return;
            }

            


            PlayerInteract.instance.SetCameraZoom(0.6f, 5);            
            playerIsBreaking = true;
            PlayerMovement.instance.inActivity = true;
        }
        else
        {
            playerIsBreaking = false;
            PlayerInteract.instance.SetCrosshairFill(0);
            PlayerInteract.instance.SetCameraZoom(1, 10);
            PlayerMovement.instance.inActivity = false;
        }
    }

    public void SpawnPrefab()
    {        
        Item item = PickItemInfo();
        // An entry may set an ItemInfo, a prefab or both; each one that is set spawns with its own
        // small upward impulse and effects.
        if (item.itemInfo != null)
        {

            GameObject itemGO = ItemList.instance.SpawnItemPrefab(item.itemInfo, transform.position + offsetToSpawn, 1);
            itemGO.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1f, 1f), 1, Random.Range(-1f, 1f)) * 1.5f, ForceMode.Impulse);
            DoEffects();
        }

        if (item.itemPrefab != null)
        {
            GameObject itemGO = Instantiate(item.itemPrefab, transform.position + offsetToSpawn, Quaternion.identity);
            itemGO.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1f, 1f), 1, Random.Range(-1f, 1f)) * 1.5f, ForceMode.Impulse);
            DoEffects();
        }

    }

    void DoEffects()
    {
        CameraShake.instance.Add(0.2f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        CameraShake.instance.Add(0.2f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
        AudioManager2.instance.PlaySound(foundSound);
        Instantiate(foundParticles, transform.position, Quaternion.identity);

    }

    /// <summary>
    /// Normalises scores into probabilities on every pick; scores of 1 and 3 give 0.25 and 0.75.
    /// </summary>
    void Setup()
    {
        float total = 0;
        for (int i = 0; i < itemInfoToSpawn.Length; i++)
        {
            total += itemInfoToSpawn[i].score;
        }

        for (int i = 0; i < itemInfoToSpawn.Length; i++)
        {
            itemInfoToSpawn[i].prob = (itemInfoToSpawn[i].score/total);
        }
    }


    Item PickItemInfo()
    {
        Setup();
        int i = 0;
        float roll = Random.Range(0f, 1f) ;
        // Subtracts probabilities until the roll is used up. A roll of 0.5 against 0.25 and 0.75
        // reaches -0.5 after two steps, and then i-- selects the second entry.
        while(roll > 0)
        {
            roll -= itemInfoToSpawn[i].prob;
            i++;
        }

        i--;

        return itemInfoToSpawn[i];
    }

    /// <summary>
    /// One weighted loot entry; Setup derives prob from score, and prob is hidden from the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public class Item
    {
        public ItemInfo itemInfo;
        public GameObject itemPrefab;
        [HideInInspector]
        public float prob = 0;
        public float score = 1;
    }

}
