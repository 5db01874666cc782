/*
 * Runs a chest that can be opened once it is unlocked, and UnlockChest is also called when a key
 * item touches it. On a locked chest, TryOpenChest hands its four events to the shared Typer and
 * passes it the word bank. Once the chest is unlocked, the next call opens it and spills a random
 * number of small and big coins. LockChest marks the chest as failed, which blocks further
 * attempts, key unlocking and opening.
 */
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Interactable_Chest : MonoBehaviour
{
    public UnityEvent onCompleteEvent, onCompleteWordEvent, onFailLetterEvent, onTimerUpEvent;

    public Interactable interactable;
    public WordBank wordBank;
    public Animator anim;
    public Transform lookToTransform;
    public TextMeshProUGUI interactText, totalWordsText;
    public SpriteRenderer[] sp;
    public Sprite openedChest, unlockChest;
    public GameObject heartsGO, lockGO;    

    [MinMaxSlider(1, 15)] public Vector2 minMaxCoins_Small;
    public GameObject coinGO_Small;
    [MinMaxSlider(1, 5)] public Vector2 minMaxCoins_Big;
    public GameObject coinGO_Big;
    /// <summary>
    /// opened and chestForceFailed make TryOpenChest do nothing; unlocked chooses between opening
    /// and setting up the Typer.
    /// </summary>
    private bool unlocked, opened, chestForceFailed;
    // Start is called before the first frame update
    void Start()
    {
        totalWordsText.text = wordBank.originalWords.Count.ToString();        
    }

    public void TryOpenChest()
    {
        if (opened) return;
        if (chestForceFailed) return;

        if (unlocked)
        {
            OpenChest();
        }
        else
        {
            // The Typer is shared, so its callbacks are overwritten here on every attempt, and
            // they are set before SetWordBank is called.
            Typer.instance.onCompleteEvent = onCompleteEvent;
            Typer.instance.onCompleteWordEvent = onCompleteWordEvent;
            Typer.instance.onFailLetterEvent = onFailLetterEvent;
            Typer.instance.onTimerUpEvent = onTimerUpEvent;

            Typer.instance.SetWordBank(lookToTransform, wordBank);
            interactable.ToggleOutline(false);
        }
    }
    
    void OpenChest()
    {
        opened = true;
        interactable.canClickInteract = false;
        interactable.canInteract = false;
        for (int i = 0; i < sp.Length; i++)
        {
            sp[i].sprite = openedChest;
        }

        interactable.ToggleOutline(false);

        // With minMaxCoins_Small at (3, 8), this yields 3 to 8 small coins; each lands within 0.75
        // units sideways and a quarter unit above the chest.
        int coinsToSpawnSmall = Mathf.RoundToInt(Random.Range(minMaxCoins_Small.x, minMaxCoins_Small.y));
        int coinsToSpawnBig = Mathf.RoundToInt(Random.Range(minMaxCoins_Big.x, minMaxCoins_Big.y));

        for (int i = 0; i < coinsToSpawnSmall; i++)
        {            
            Instantiate(coinGO_Small, transform.position + new Vector3(Random.Range(-0.75f, 0.75f), 0.25f, Random.Range(-0.75f, 0.75f)), Quaternion.identity);            
        }

        for (int i = 0; i < coinsToSpawnBig; i++)
        {
            Instantiate(coinGO_Big, transform.position + new Vector3(Random.Range(-0.75f, 0.75f), 0.25f, Random.Range(-1f, 0.75f)), Quaternion.identity);
        }

    }

    public void UnlockChest()
    {
        unlocked = true;
        for (int i = 0; i < sp.Length; i++)
        {
            sp[i].sprite = unlockChest;
        }
        heartsGO.SetActive(false);

        // The outline is restored only if the player is still aimed at this chest.
        if (PlayerInteract.instance.interactable == interactable)
        {
            interactable.ToggleOutline(true);
        }
    }

    public void LockChest()
    {
        lockGO.SetActive(true);
        heartsGO.SetActive(false);
        chestForceFailed = true;
        interactable.ToggleOutline(true);
        Typer.instance.FinishWordTyping();
    }


    private void OnTriggerEnter(Collider other)
    {
        Interactable_Item item = other.GetComponent<Interactable_Item>();
        if (item != null)
        {
            if (item.itemInfo.itemID == 0 && !chestForceFailed) //is key
            {
                UnlockChest();
                Destroy(item.gameObject);
            }
        }
    }
}
