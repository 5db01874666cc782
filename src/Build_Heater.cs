using UnityEngine;
using UnityEngine.UI;
using MyPooler;

/// <summary>
/// Adds or removes heat on every crop plot within radius on the Build layer.
/// </summary>
public class Build_Heater : MonoBehaviour
{
    public float radius = 10f;
    public Interactable interactable;
    public Build_RangeConfig build_RangeConfig;

    void Start()
    {
        build_RangeConfig.radius = radius;
    }
    /// <summary>
    /// AddHeat and RemoveHeat are not guarded against repeats, so they should be called the same
    /// number of times for each plot in range.
    /// </summary>
    public void UpdateHeat() // Called when we craft / break one of these
    {
        // Get crop plots on range
        Collider[] collidersSphere = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));
        for (int i = 0; i < collidersSphere.Length; i++)
        {
            Build_CropPlot build_CropPlot = collidersSphere[i].GetComponent<Build_CropPlot>();
            if(build_CropPlot != null) {build_CropPlot.AddHeat();}
        }
    }
    public void RemoveHeat() // Called when we craft / break one of these
    {
        // Get crop plots on range
        Collider[] collidersSphere = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));
        for (int i = 0; i < collidersSphere.Length; i++)
        {
            Build_CropPlot build_CropPlot = collidersSphere[i].GetComponent<Build_CropPlot>();
            if(build_CropPlot != null) {build_CropPlot.RemoveHeat();}
        }
    }
}
