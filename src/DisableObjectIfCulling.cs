using UnityEngine;

/// <summary>
/// Shows or hides the listed objects as the object's bounding sphere enters or leaves the main
/// camera's view.
/// </summary>
public class DisableObjectIfCulling : MonoBehaviour
{
    private CullingGroup cullingGroup;
    private BoundingSphere[] bounds;
    private int[] results;

    private LODGroup lodGroup;

    [Space]
    public GameObject[] disableObjectsList;

    void Start()
    {
        // Requires an LODGroup on the same object; without it the lodCount read below throws.
        lodGroup = GetComponent<LODGroup>();

        // Creates the discription of culling group
        cullingGroup = new CullingGroup();

        // Assigns the camera that we want the culling group to calculate distance from
        cullingGroup.targetCamera = Camera.main;

        // Create space for discriptions of bounding spheres for culling to use
        bounds = new BoundingSphere[1];

        // Creates storage for the results from the query
        results = new int[1];

        int lodCount = lodGroup.lodCount;
        LOD[] lods = lodGroup.GetLODs();

        // Setups the properties of the only bounding sphere
        bounds[0].position = transform.position;
        // The sphere radius is taken from the last LOD's screen-relative transition height, a
        // fraction between 0 and 1, so it stays small in world units.
        bounds[0].radius = lods[lodCount-1].screenRelativeTransitionHeight;

        // Uses the bounding spheres as the spheres for culling
        cullingGroup.SetBoundingSpheres(bounds);

        // Tell the system of how many bounding spheres there are in the array
        cullingGroup.SetBoundingSphereCount(1);

        // This event listens for state changes in the culling group
        cullingGroup.onStateChanged += OnCullingStateChanged;

        cullingGroup.enabled = true;
    }

    /// <summary>
    /// Every listed object gets the same visibility; one null entry stops the loop with an
    /// exception.
    /// </summary>
    private void OnCullingStateChanged(CullingGroupEvent ev)
    {
        bool state = ev.isVisible;

        for (int i = 0; i < disableObjectsList.Length; i++)
        {
            disableObjectsList[i].SetActive(state);
        }
    }

    private void OnDestroy()
    {
        // Disposes the CullingGroup at the end of its life cycle
        if (cullingGroup != null)
        {
            // Disabling before Dispose stops further state-change callbacks on a group that is
            // being released.
            cullingGroup.enabled = false;
            cullingGroup.Dispose();
        }
    }
}
