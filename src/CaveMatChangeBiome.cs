using UnityEngine;

public class CaveMatChangeBiome : MonoBehaviour
{
    public Material[] biomeListMat;

    /// <summary>
    /// _biomeIndex must lie inside biomeListMat; assigning .material gives this renderer its own
    /// material instance.
    /// </summary>
    public void SetMat(int _biomeIndex)
    {
        Material _Mat = biomeListMat[_biomeIndex];
        GetComponent<Renderer>().material = _Mat;
    }
}
