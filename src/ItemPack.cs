/*
 * A floating pickup that stays near where it spawned: it drifts toward a nearby player, is pulled
 * back when it strays, and gives its items when the player touches it. It plays an alert one
 * second after spawning, and UpdatePackInfo can fill a holder with per-mission-type count entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPack : MonoBehaviour
{
    public List<GardenItemInfo> itemPackItems = new List<GardenItemInfo>();
    public Transform groupHolder;
    public MissionGroup typeGroup;

    public GameObject pickupParticles;
    public AudioSource sfx_Alert;

    public int[] list;

    Vector3 orinalPos;
    Vector3 targetPos;

    Rigidbody rb;

    void Start()
    {
        // The spawn position is the anchor for both player detection and the return pull.
        orinalPos = transform.position;
        rb = GetComponent<Rigidbody>();
        Invoke("MakeNoise", 1);
    }
    void MakeNoise()
    {
        sfx_Alert.Play();
    }

    private void Update()
    {
        // Detection is centred on the spawn point, not the current position, so a drifting pack
        // does not carry its 6-unit detection zone with it.
        Collider[] hitColliders = Physics.OverlapSphere(orinalPos, 6, LayerMask.GetMask("Player"));
        if (hitColliders.Length >= 1)
        {
            // Within 2 units of the anchor it pushes toward the player; beyond that it pushes
            // back, which keeps it on a short leash.
            if (Vector3.Distance(transform.position, orinalPos) <= 2)
            {
                rb.AddForce((hitColliders[0].transform.position - transform.position).normalized * Time.deltaTime * 500);
            }
            else
            rb.AddForce((orinalPos - transform.position).normalized * Time.deltaTime * 500);
        }   else
        {
            // With no player near, it is only pulled home once it drifts 1.8 units or more, so
            // small offsets are left alone.
            if (Vector3.Distance(transform.position, orinalPos) >= 1.8f)
                rb.AddForce((orinalPos - transform.position).normalized * Time.deltaTime * 500);
        }
    }

    public void UpdatePackInfo()
    {
        // A new array starts with all zeros, and only non-zero slots produce a group.
        int[] _list = new int[10];

        for (int i = 0; i < _list.Length; i++)
        {
            if (_list[i] != 0)
            {
                MissionGroup obj = Instantiate(typeGroup, groupHolder).GetComponent<MissionGroup>();
                // Slot i takes its icon from missionTypes[i], so the array index must match the
                // mission type order.
                Sprite _s = PlayerGardenMissions.instance.missionTypes[i].missionIcon;
                obj.SetItemPackInfo(_list[i], _s);
            }
        }
        list = _list;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only a collider carrying PlayerGarden collects the pack; other triggers are ignored.
        if (other.GetComponent<PlayerGarden>() != null)
        {
            AudioManager2.instance.PlaySound("PickupItemPack");

            PlayerGardenInventory.instance.AddItemsToHand(itemPackItems);
            Instantiate(pickupParticles, transform.position, Quaternion.identity);

            CameraShake.instance.Add(0.2f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
            CameraShake.instance.Add(0.2f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);

            // The pack is destroyed after its items are handed over, so it can only be collected
            // once.
            Destroy(gameObject);
        }
    }
}
