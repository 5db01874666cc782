/*
 * Controls a burning ceiling lamp that can end in one of two ways. SpawnPrefab breaks it: it drops
 * an item just below the lamp, spawns particles, swaps to the broken-chain sprite and destroys
 * turnOffGroup. TurnOff only puts the lamp out. Both remove its light from PlayerMental, stop the
 * fire loop and disable interaction and the outline. Breaking is triggered when an item with a
 * matching ID hits the lamp fast enough.
 */
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Interactable_CeilingLamp : MonoBehaviour
{
    public UnityEvent onCompleteEvent, onCompleteWordEvent, onFailLetterEvent, onTimerUpEvent;

    public Interactable interactable;
    public WordBank wordBank;
    public Transform lookToTransform;
    public TextMeshProUGUI interactText, totalWordsText;
    public GameObject heartsGO;

    public LightDarkness lightDarkness;
    public AudioSource SFX_FireLoop;
    public SpriteRenderer sp;
    public Sprite brokenChain;
    public GameObject BreakParticles;

    [Space]
    public ItemInfo itemInfoToSpawn;
    public GameObject turnOffGroup;
    
    private bool wordsFailed;

    private void Start()
    {
        // Shows how many words the player must type, read from the word bank.
        totalWordsText.text = wordBank.originalWords.Count.ToString();
    }

    public void SpawnPrefab()
    {
        AudioManager2.instance.PlaySound("Prop_CeilingLamp_Destroy");
        PlayerMental.instance.RemoveLight(lightDarkness);

        // Half a unit lower, so the dropped item appears under the lamp rather than inside it.
        ItemList.instance.SpawnItemPrefab(itemInfoToSpawn, transform.position + new Vector3(0, -0.5f, 0), 1);    

        Instantiate(BreakParticles, transform.position, Quaternion.identity);

        sp.sprite = brokenChain;
        SFX_FireLoop.Stop();
        interactable.canClickInteract = false;
        interactable.canInteract = false;
        wordsFailed = true;
        heartsGO.SetActive(false);
        Destroy(turnOffGroup);        
        interactable.ToggleOutline(false);
    }

    public void TurnOff() //called after words are finished
    {
        AudioManager2.instance.PlaySound("Prop_CeilingLamp_TurnOff");
        PlayerMental.instance.RemoveLight(lightDarkness);

        SFX_FireLoop.Stop();        
        interactable.canClickInteract = false;
        interactable.canInteract = false;
        wordsFailed = true;
        heartsGO.SetActive(false);        
        interactable.ToggleOutline(false);        
    }

    private void OnTriggerEnter(Collider other)
    {
        Interactable_Item item = other.GetComponent<Interactable_Item>();
        if (item != null)
        {
            if (item.itemInfo.itemID == 8)
            {
                // Only an item moving at 5 units per second or faster breaks the lamp; slower
                // contact leaves both objects untouched.
                if (item.rb.velocity.magnitude >= 5f)
                {
                    SpawnPrefab();
                    Destroy(item.gameObject);
                }                    
            }
                
        }
    }


}
