/*
 * Spawns a mission marker and its range area under a garden item, but only when itemsToSetMission
 * is below 1. TrySetupMission instantiates the canvas, sets it up with the near-objects list,
 * resets the countdown and scales an area object to match the mission range.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerGardenMissions : MonoBehaviour
{
    public static PlayerGardenMissions instance;

    public MissionType[] missionTypes;

    public MissionCanvas missionCanvasGO;
    public GameObject missionAreaGO;
    [Space]
    public int itemsToSetMission;

    private void Awake()
    {
        instance = this;
    }


    public MissionCanvas TrySetupMission(Transform parent, Vector3 _missionPosOffset, List<int> _compatibleTypesOriginal, int _missionRange, GardenItemInfo _gardenItemInfo)
    {
        // Returns null while the countdown is 1 or more; no code here lowers it.
        if(itemsToSetMission >= 1)
        {
            return null;
        }

        //Spawn Mission
        MissionCanvas missionCanvas = Instantiate(missionCanvasGO, parent);
        missionCanvas.transform.localPosition = new Vector3(0, 1f, 0) + _missionPosOffset;

        //Get types to check
        List<MissionCanvas.ObjectNear> objectsNear = new List<MissionCanvas.ObjectNear>();
        List<int> _compatibleTypes = new List<int>();
        for (int i = 0; i < _compatibleTypesOriginal.Count; i++)
        {
            _compatibleTypes.Add(_compatibleTypesOriginal[i]);
        }

        //Randomize types to complete
        float randomizeChance = Mathf.Clamp(0.05f * PlayerGarden.instance.currLevel, 0, 0.5f);
        int extraTypes = Random.value < randomizeChance ? extraTypes = Random.Range(1, 3) : 0;

        int typesToCheck = Mathf.Clamp(1 + extraTypes, 1, _compatibleTypes.Count);

        missionCanvas.SetupMission(objectsNear);

        // Integer Random.Range excludes the top, so this gives 14 to 17.
        itemsToSetMission = Random.Range(14, 18);

        //Mission Area
        GameObject areaGo = Instantiate(missionAreaGO, parent.parent);
        areaGo.transform.position = missionCanvas.transform.position;
        int islandLevel = PlayerGarden.instance.currLevel;
        // Covers the range on both sides plus half a unit, e.g. range 3 gives a scale of 6.5 on
        // each axis.
        areaGo.transform.localScale = new Vector3(_missionRange * 2 + 0.5f, _missionRange * 2 + 0.5f, _missionRange * 2 + 0.5f);
        missionCanvas.missionArea = areaGo;
        missionCanvas.range = _missionRange;

        return missionCanvas;
    }

    [System.Serializable]
    public class MissionType
    {
        public Sprite missionIcon;
        public AnimationCurve missionQuantityCurve;
        public int crystalsPerObject = 1;
    }
}
