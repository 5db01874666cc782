/*
 * A world item whose sprites and name label come from its ItemInfo. SetItemInfo assigns the info,
 * redraws the item and fires onSpawnEvent. Start redraws as well, and PickupItem passes the item
 * and its info to the player's hand.
 */
using FishNet.Object;
using FishNet.Object.Synchronizing;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Steamworks;

public class Interactable_Item : MonoBehaviour
{
    public UnityEvent onSpawnEvent;
    [Header("INFO")]
    public ItemInfo itemInfo;

    [Header("REFERENCES")]
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI interactionText;
    public SpriteOutline spriteOutline;
    public SpriteRenderer[] sp;
    public Transform extraParticlesParent;
    public BoxCollider coll;
    public Rigidbody rb;
    public Interactable interactable;
    

    // Start is called before the first frame update
    void Start()
    {
        
        UpdateItemInfo();
    }

    public void SetItemInfo(ItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;
        // Redrawn here as well, so info assigned after Start has run still shows.
        UpdateItemInfo();
        onSpawnEvent.Invoke();
    }


    void UpdateItemInfo()
    {
        for (int i = 0; i < sp.Length; i++)
        {
            sp[i].sprite = itemInfo.itemIcon;
        }

        itemNameText.text = itemInfo.itemName;        
    }


    public void PickupItem()
    {
        PlayerHand.instance.SetItemToHand(this, itemInfo);
    }

    public void SpawnExtraParticles()
    {
    }
}
