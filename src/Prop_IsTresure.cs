using UnityEngine;
using UnityEngine.UI;

public class Prop_IsTresure : MonoBehaviour
{
    public TakeOutResource takeOutResource;

    // Start is called before the first frame update
    void Start()
    {
        // Adds artifact 3's efficiency on top of whatever multiplier the resource already has.
        takeOutResource.mult_IsTresure += ArtifactsManager.instance.GetArtifactEfficiency(3);
    }
}
