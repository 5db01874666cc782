/*
 * Describes a placed prop's footprint and saves its index and position. Start adds a child trigger
 * box of propSize at propSize_offset on layer 10. CheckIfNearProps and CheckIfThereIsGround test a
 * candidate position for overlap and for ground support. SaveData and LoadData store the save file
 * and key parts, then fire their events.
 */
using ES3Types;
using UnityEngine;
using UnityEngine.Events;

public class PropConfig : MonoBehaviour
{
    [Header("DEBUG SAVE DATA")]
    public int propIndex;
    public string IG_NAME;
    public int IG_BUILD_ID;
    [HideInInspector]
    public ES3File es3File;
    public UnityEvent onSaveGameEvent;
    public UnityEvent onLoadGameEvent;
    [Space]
    public Vector3 propSize = Vector3.one;
    public Vector3 propSize_offset;

    public Sprite spritePreviewToFarm;


    public LayerMask checkNearPropsLayer;
    [Header("REFERENCES")]
    [HideInInspector]
    public IsleGenerator isleGeneratorParent;
    public IsleParentGenerator IPG;
    void Start()
    {
        GameObject trigger_GO = new GameObject();
        trigger_GO.transform.SetParent(transform);
        trigger_GO.transform.localPosition = Vector3.zero;
        trigger_GO.transform.rotation = transform.rotation;
        trigger_GO.layer = 10;
        //Trigger_Collider
        BoxCollider triggerColl = trigger_GO.AddComponent<BoxCollider>();
        triggerColl.center = propSize_offset;
        triggerColl.size = propSize;
        triggerColl.isTrigger = true;
    }

    public bool CheckIfNearProps(Vector3 pos, Quaternion _rot)
    {
        // OverlapBox takes half extents, so halving propSize makes the checked box the same size
        // as the trigger.
        Vector3 boxSize = new Vector3(propSize.x/2, propSize.y / 2, propSize.z / 2);

        // The box is lifted 0.1 above pos plus the offset; any collider on checkNearPropsLayer
        // makes the result true.
        if (Physics.OverlapBox(pos + propSize_offset + new Vector3(0, 0.1f, 0), boxSize, _rot, checkNearPropsLayer).Length < 1)
        {
            return false;
        }
        else
        { 
            return true;       
        }      
    }

    public bool CheckIfThereIsGround(Vector3 pos)
    {
        // Rays start 0.1 above each of the four footprint corners and reach 1 unit down on the
        // Solid layer, and all four must hit. Example: a propSize of 2 by 2 tests corners at plus
        // or minus 1 in x and z.
        int groundCount = 0;
        //Raycast
        if (Physics.Raycast(pos + new Vector3(propSize.x/2, 0.1f, propSize.z / 2), Vector3.down, 1f, LayerMask.GetMask("Solid")))
            groundCount++;
        if (Physics.Raycast(pos + new Vector3(propSize.x / 2, 0.1f, -propSize.z / 2), Vector3.down, 1f, LayerMask.GetMask("Solid")))
            groundCount++;
        if (Physics.Raycast(pos + new Vector3(-propSize.x / 2, 0.1f, propSize.z / 2), Vector3.down, 1f, LayerMask.GetMask("Solid")))
            groundCount++;
        if (Physics.Raycast(pos + new Vector3(-propSize.x / 2, 0.1f, -propSize.z / 2), Vector3.down, 1f, LayerMask.GetMask("Solid")))
            groundCount++;

        if (groundCount != 4)
            return false;
        else
            return true;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawCube(transform.position + propSize_offset, new Vector3(propSize.x, propSize.y, propSize.z));
    }

    public void SaveData(ES3File _es3File, string IG_Name, int _buildNumber)
    {
        es3File = _es3File;
        IG_NAME = IG_Name;
        IG_BUILD_ID = _buildNumber;

        // Keys join IG_NAME, the build id and a suffix, so a prop named Isle with id 3 saves under
        // Isle3prop_Index.
        es3File.Save<int>(IG_NAME + IG_BUILD_ID.ToString() + "prop_Index", propIndex);
        es3File.Save<Vector3>(IG_NAME + IG_BUILD_ID.ToString() + "prop_Pos", transform.position);


        onSaveGameEvent.Invoke();
    }

    public void LoadData(ES3File _es3File, string IG_Name, int _buildNumber)
    {
        es3File = _es3File;
        IG_NAME = IG_Name;
        IG_BUILD_ID = _buildNumber;


        // Reads nothing itself and leaves restoring to onLoadGameEvent listeners.
        onLoadGameEvent.Invoke();
    }
}
