/*
 * Counts down a grow timer once its GardenItem is placed, swapping the mesh through meshList as
 * progress rises and updating a spawned GrowPlantCanvas. When time runs out, the plant is marked
 * grown and the canvas switches to its collect state. Collecting then calls ChangeToFinalModel.
 */
using UnityEngine;

public class GrowPlant : MonoBehaviour
{
    public float timeToGrow;
    public float currTimeToGrow;
    public int currState;
    int lastState;
    public Mesh[] meshList;
    public Mesh finalMesh;
    MeshFilter meshFilter;
    bool isGrown;
    public GrowPlantCanvas growPlantCanvasPrefab;
    GrowPlantCanvas growPlantCanvas;
    public Vector3 canvasOffset;
    [HideInInspector] public GardenItem gardenItem;

    public GameObject growParticles;

    public AudioSource sfx_grow;

    public Animator modelAnim;

    private void Start()
    {

        gardenItem = GetComponent<GardenItem>();
        meshFilter = GetComponentInChildren<MeshFilter>();
        growPlantCanvas = Instantiate(growPlantCanvasPrefab, transform);
        growPlantCanvas.transform.localPosition = canvasOffset;
        growPlantCanvas.growPlant = this;
        currTimeToGrow = timeToGrow;
        growPlantCanvas.UpdateInfo(currTimeToGrow, timeToGrow);
    }

    private void Update()
    {
        if (!gardenItem.objectPlaced)
            return;

        if (isGrown)
            return;

        currTimeToGrow -= Time.deltaTime;
        growPlantCanvas.UpdateInfo(currTimeToGrow, timeToGrow);

        // stateTime runs from 0 to 1 and is scaled to a stage count. With timeToGrow 60 and three
        // meshes, 15 s elapsed gives round(0.75) = 1, which shows meshList[0]. 60 s gives 3, which
        // shows meshList[2].
        float stateTime = (timeToGrow - currTimeToGrow) / timeToGrow;
        currState = Mathf.RoundToInt(stateTime * meshList.Length);
        if (lastState != currState)
        {
            lastState = currState;
            // currState is one-based. lastState starts at 0, so stage 0 never indexes the array.
            meshFilter.mesh = meshList[currState - 1];
            Instantiate(growParticles, transform.position, Quaternion.identity);

            modelAnim.Play("GardenObject_Shake", -1, 0);
        }

        if (currTimeToGrow <= 0)
        {
            // Once isGrown is set, the early return stops both the countdown and the mesh swaps.
            isGrown = true;

            Instantiate(growParticles, transform.position, Quaternion.identity);
            modelAnim.Play("GardenObject_Shake", -1, 0);
            sfx_grow.Play();

            growPlantCanvas.SeetupFinalInfo();
        }
    }

    public void ChangeToFinalModel()
    {
        meshFilter.mesh = finalMesh;

        modelAnim.Play("GardenObject_Shake", -1, 0);
    }
}
