/*
 * Runs a dungeon door. On Start it registers with DungeonGenerator and turns its lights red. It
 * picks a key cost by weighted chance from keyQuantitiesPool, and shortly after it checks whether
 * a wall is directly ahead so it can face the right way. TryOpenDoor charges the keys and opens
 * the door for good, making noise and angering the "her" enemy. Until the player unlocks it,
 * listed enemy types open it while inside the trigger and close it on leaving.
 */
using TMPro;
using UnityEngine;

public class DungeonDoor : MonoBehaviour
{
    [System.Serializable]
    public class KeyQuantity
    {
        public int keysQuantity;
        public float score = 1;
        /// <summary>
        /// prob is each entry's share of the total score. Setup computes it before every pick, so
        /// edits to score take effect on the next pick.
        /// </summary>
        [HideInInspector] public float prob;
    }

    /// <summary>
    /// The inspector value is overwritten in Start by PickKeysQuantity.
    /// </summary>
    public int keysNeeded = 1;
    public bool locked = true;

    public Transform doorGroup;
    public Transform doorSpriteGroup;

    public KeyQuantity[] keyQuantitiesPool;
    public DoorPuzzle_1 doorPuzzle;

    public Light lightGO;
    public Light light2GO;

    public BoxCollider boxColl;
    public GameObject keysCanvas;
    public TextMeshProUGUI keysText;
    public TextMeshProUGUI keysText2;

    public AudioSource sfx_UseKey;
    public AudioSource sfx_UnlockDoor1;
    public AudioSource sfx_SheOpenDoor;
    public AudioSource sfx_SheClosesDoor;
    public AudioSource sfx_Alert;

    private Interactable interactable;
    private bool playerUnlockedDoor;

    public bool doorOrientation;


    private void Start()
    {
        interactable = GetComponent<Interactable>();

        DungeonGenerator.instance.AddDoorFromList(this);

        lightGO.color = Color.red;
        light2GO.color = Color.red;

        keysNeeded = PickKeysQuantity();
        if (keysNeeded != 0)
        {
            keysText.text = keysNeeded.ToString();
            keysText2.text = keysNeeded.ToString();

        }
        else
        {
            // A cost of 0 hides the key display, and TryOpenDoor then skips the key sound and
            // deducts nothing.
            keysCanvas.SetActive(false);
        }

        // The orientation check runs half a second after Start, not within it.
        Invoke("CheckOrientation", 0.5f);
    }

    private void CheckOrientation()
    {
        RaycastHit hit;
        // The ray starts 1 unit up and reaches 1.1 units along world forward, hitting only the
        // Solid layer. On a miss, hit stays default and its collider is null.
        Physics.Raycast(transform.position + new Vector3(0,1,0), Vector3.forward, out hit, 1.1f, LayerMask.GetMask("Solid"));
        if (hit.collider != null)
        {
            doorOrientation = true;
            doorGroup.Rotate(new Vector3(0, -90f, 0));
        }
    }

    public void TryOpenDoor()
    {
        if (keysNeeded != 0) sfx_UseKey.Play();

        playerUnlockedDoor = true;
        sfx_UnlockDoor1.Play();

        // Keys are paid through AddMoney with a negative amount. For example, a 3-key door
        // subtracts 3.
        PlayerHealth.instance.AddMoney(-keysNeeded);

        keysCanvas.SetActive(false);

        keysText.text = keysNeeded.ToString();
        keysText2.text = keysNeeded.ToString();
        boxColl.enabled = false;

        lightGO.enabled = false;
        light2GO.enabled = false;
        interactable.canInteract = false;
        interactable.canClickInteract = false;

        interactable.ToggleOutline(false);
        sfx_Alert.Stop();

        // Unlocking emits sound intensity 25 at the door's position, which can draw attention to
        // the player.
        PlayerMental.instance.AddSoundIntensity(transform.position, 25f);

        if(DungeonGenerator.instance.herEnemyAI != null)
        {
            DungeonGenerator.instance.herEnemyAI.AddRage(2f);
        }

        OpenDoor();
    }

    private void OpenDoor()
    {
        if (doorOrientation)
        {
            doorSpriteGroup.Rotate(new Vector3(0, 90f, 0));
            doorSpriteGroup.localPosition = new Vector3(-0.5f, 0, -0.5f);
        }
        else
        {
            doorSpriteGroup.Rotate(new Vector3(0, 90f, 0));
            doorSpriteGroup.localPosition = new Vector3(-0.5f, 0, -0.5f);
        }
    }

    private void CloseDoor()
    {
        if (doorOrientation)
        {
            doorSpriteGroup.Rotate(new Vector3(0, -90f, 0));
            doorSpriteGroup.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            doorSpriteGroup.Rotate(new Vector3(0, -90f, 0));
            doorSpriteGroup.localPosition = new Vector3(0, 0, 0);
        }
    }

    private void Setup()
    {
        // Every score is divided by the sum of the scores. For example, scores of 1 and 3 give
        // probabilities of 0.25 and 0.75.
        float totalScore = 0f;
        for (int i = 0; i < keyQuantitiesPool.Length; i++)
        {
            totalScore += keyQuantitiesPool[i].score;
        }

        for (int i = 0; i < keyQuantitiesPool.Length; i++)
        {
            keyQuantitiesPool[i].prob = keyQuantitiesPool[i].score / totalScore;
        }
    }

    private int PickKeysQuantity()
    {
        Setup();

        int i = 0;
        // This is a weighted pick: subtract each probability from the roll until it drops to zero
        // or below, then step back one entry. With probabilities 0.25 and 0.75 and a roll of 0.4,
        // the roll is 0.15 after the first entry and -0.6 after the second, so i is 2 and the pick
        // is index 1. A roll of 0.2 gives -0.05 and index 0.
        float dice = Random.Range(0f, 1f);

        while (dice > 0)
        {
            dice -= keyQuantitiesPool[i].prob;
            i++;
        }

        // A roll of exactly 0 skips the loop, and this guard keeps i at 0.
        if (i > 0) i--;

        return keyQuantitiesPool[i].keysQuantity;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Once the player has unlocked the door it stays open, and enemies no longer open or close
        // it.
        if (playerUnlockedDoor) return;

        if(other.GetComponent<EnemyAI_Her>() != null)
        {
            sfx_SheOpenDoor.Play();
            sfx_SheClosesDoor.Stop();

            // Disabling the blocking collider lets the enemy pass while the door is open.
            boxColl.enabled = false;
            OpenDoor();
        }

        EnemyAI_Clown clownEnemy = other.GetComponent<EnemyAI_Clown>();
        if(clownEnemy != null)
        {
            // The clown opens doors only after firstTimeSeePlayer is set. This return also skips
            // the Green, Yellow and Pink checks for the same collider.
            if (clownEnemy.firstTimeSeePlayer != true) return;

            sfx_SheOpenDoor.Play();
            sfx_SheClosesDoor.Stop();

            boxColl.enabled = false;
            OpenDoor();
        }

        if(other.GetComponent<EnemyAI_Green>() != null)
        {
            sfx_SheOpenDoor.Play();
            sfx_SheClosesDoor.Stop();

            boxColl.enabled = false;
            OpenDoor();
        }
        if(other.GetComponent<EnemyAI_Yellow>() != null)
        {
            sfx_SheOpenDoor.Play();
            sfx_SheClosesDoor.Stop();

            boxColl.enabled = false;
            OpenDoor();
        }
        if(other.GetComponent<EnemyAI_Pink>() != null)
        {
            sfx_SheOpenDoor.Play();
            sfx_SheClosesDoor.Stop();

            boxColl.enabled = false;
            OpenDoor();
        }

    }
    /// <summary>
    /// This mirrors OnTriggerEnter: the enemy leaving restores the collider and closes the door
    /// again.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (playerUnlockedDoor) return;

        if (other.GetComponent<EnemyAI_Her>() != null)
        {
            sfx_SheOpenDoor.Stop();
            sfx_SheClosesDoor.Play();

            boxColl.enabled = true;
            CloseDoor();
        }

        EnemyAI_Clown clownEnemy = other.GetComponent<EnemyAI_Clown>();
        if (clownEnemy != null)
        {
            if (clownEnemy.firstTimeSeePlayer != true) return;

            sfx_SheOpenDoor.Stop();
            sfx_SheClosesDoor.Play();

            boxColl.enabled = true;
            CloseDoor();
        }
        if (other.GetComponent<EnemyAI_Green>() != null)
        {
            sfx_SheOpenDoor.Stop();
            sfx_SheClosesDoor.Play();

            boxColl.enabled = true;
            CloseDoor();
        }
        if (other.GetComponent<EnemyAI_Yellow>() != null)
        {
            sfx_SheOpenDoor.Stop();
            sfx_SheClosesDoor.Play();

            boxColl.enabled = true;
            CloseDoor();
        }
        if (other.GetComponent<EnemyAI_Pink>() != null)
        {
            sfx_SheOpenDoor.Stop();
            sfx_SheClosesDoor.Play();

            boxColl.enabled = true;
            CloseDoor();
        }
    }
}
