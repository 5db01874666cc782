/*
 * Handles a mission attached to a placed garden item. Each frame it scans for garden items within
 * range, excluding its own parent, and rebuilds every mission entry with the current counts. When
 * the parent item is placed and every mission entry is met, it pays out crystals, plays music,
 * sound, shake and particle feedback, and destroys both the mission area and itself. SetupMission
 * must be called first: it copies the mission targets and creates one MissionGroup UI row per
 * entry. UpdateMissionTexts reads missionGroups, which only SetupMission fills, and pairs rows
 * with entries by index.
 */
using FishNet.Object;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionCanvas : MonoBehaviour
{
    public Transform group;
    public GameObject missionGroupGO;
    public LayerMask gardenItemsLayer;
    public GameObject missionCompleteParticles;

    [HideInInspector]
    public MissionGroup[] missionGroups;
    [HideInInspector]
    public GardenItem gardenItemParent;

    [HideInInspector]
    public GameObject missionArea;

    [HideInInspector]
    public float range;
    public List<ObjectNear> missionsStatsList = new List<ObjectNear>();

    private void Start()
    {
    }

    private void Update()
    {
        // An item with several colliders inside the sphere is added once per collider; the
        // canvas's own parent item is skipped.
        Collider[] colls = Physics.OverlapSphere(transform.position, range, gardenItemsLayer);
        List<GardenItem> itemsList = new List<GardenItem>();

        for (int i = 0; i < colls.Length; i++)
        {
            GardenItem _gardenItem = colls[i].GetComponentInParent<GardenItem>();
            if (_gardenItem != gardenItemParent)
            {
                itemsList.Add(_gardenItem);
            }
        }

        int conditionsComplete = 0;
        for (int i = 0; i < missionsStatsList.Count; i++)
        {
            List<GardenItem> itemsAroundList = new List<GardenItem>();
            List<GardenItem> itemsGeneralList = new List<GardenItem>();

            for (int j = 0; j < itemsList.Count; j++)
            {
            }

            // ObjectNear is a class, so each entry is replaced by a fresh object. typeIndex and
            // maxItems are carried over, and both counts are taken from this frame.
            ObjectNear part = new ObjectNear();
            part.typeIndex = missionsStatsList[i].typeIndex;
            part.maxItems = missionsStatsList[i].maxItems;
            part.currItemsWorld = itemsAroundList.Count;
            part.currItemsGeneral = itemsGeneralList.Count;
            missionsStatsList[i] = part;


            // A mission is met once the nearby count reaches its target; for example, a maxItems
            // of 3 needs 3 items.
            if (itemsAroundList.Count >= missionsStatsList[i].maxItems)
            {
                conditionsComplete += 1;
            }
        }

        // With an empty mission list, 0 ≥ 0 holds, so only objectPlaced decides completion.
        if (gardenItemParent.objectPlaced && conditionsComplete >= missionsStatsList.Count)
        {
            int crystalAmount = 0;
            for (int i = 0; i < missionsStatsList.Count; i++)
            {
                // Each mission pays its type's crystalsPerObject times its target, and the amounts
                // are summed; for example, 2 per object with a target of 5 adds 10.
                crystalAmount += PlayerGardenMissions.instance.missionTypes[Mathf.RoundToInt(missionsStatsList[i].typeIndex)].crystalsPerObject * Mathf.RoundToInt(missionsStatsList[i].maxItems);
            }

            PlayerGarden.instance.SpawnCrystalShard(crystalAmount, gardenItemParent.transform.position);
            MusicManager.instance.AddVolume(3f, 2f);
            AudioManager2.instance.PlaySound("PlaceObject_MissionComplete");
            CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
            CameraShake.instance.Add(0.2f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            Instantiate(missionCompleteParticles, transform.position, Quaternion.identity);
            Destroy(missionArea);
            // Destroy takes effect at the end of the frame, so UpdateMissionTexts below still runs
            // this frame.
            Destroy(gameObject);
        }

        UpdateMissionTexts();
    }

    /// <summary>
    /// Appends to missionsStatsList rather than replacing it, copying only typeIndex and maxItems,
    /// so both counts start at 0.
    /// </summary>
    public void SetupMission(List<ObjectNear> _missionsStatsList)
    {
        for (int i = 0; i < _missionsStatsList.Count; i++)
        {
            ObjectNear new_MissionsStatsList = new ObjectNear();
            new_MissionsStatsList.typeIndex = _missionsStatsList[i].typeIndex;
            new_MissionsStatsList.maxItems = _missionsStatsList[i].maxItems;

            missionsStatsList.Add(new_MissionsStatsList);
        }

        for (int i = 0; i < missionsStatsList.Count; i++)
        {
            GameObject _object = Instantiate(missionGroupGO, group);
            MissionGroup _missionGroup = _object.GetComponent<MissionGroup>();

            int maxItems = Mathf.RoundToInt(missionsStatsList[i].maxItems);
            int missionItemsWorld = Mathf.RoundToInt(missionsStatsList[i].currItemsWorld);
            Sprite missionIcon = PlayerGardenMissions.instance.missionTypes[Mathf.RoundToInt(missionsStatsList[i].typeIndex)].missionIcon;
            // New entries have currItemsWorld of 0, so each row first reads "0/target".
            _missionGroup.SetMissionInfo(missionItemsWorld, maxItems, missionIcon);
        }

        GetMissionGroups();
    }

    void UpdateMissionTexts()
    {
        for (int i = 0; i < missionGroups.Length; i++)
        {
            int maxItems = Mathf.RoundToInt(missionsStatsList[i].maxItems);
            int missionItemsGeneral = Mathf.RoundToInt(missionsStatsList[i].currItemsGeneral);
            missionGroups[i].UpdateMissionInfo(missionItemsGeneral, maxItems);
        }
    }

    void GetMissionGroups()
    {
        // Indices only line up with missionsStatsList if group holds no MissionGroup children
        // other than the rows SetupMission created, in creation order.
        missionGroups = group.GetComponentsInChildren<MissionGroup>();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, range);
    }

    [System.Serializable]
    public class ObjectNear
    {
        /// <summary>
        /// Index into PlayerGardenMissions.instance.missionTypes, which supplies the icon and the
        /// crystals per object.
        /// </summary>
        public int typeIndex;
        public int maxItems;
        public int currItemsWorld;
        public int currItemsGeneral;
    }
}
