/*
 * Picks one random index on start and uses it for both the material and the mesh, so each model
 * keeps its matching texture. meshList needs at least as many entries as materialsList.
 */
using UnityEngine;

public class RandomModelTexture : MonoBehaviour
{
    public Material[] materialsList;
    public Mesh[] meshList;

    Renderer meshRenderer;
    MeshFilter meshFilter;

    void Start()
    {
        int _index            = Random.Range(0, materialsList.Length);
        Material _mat         = materialsList[_index];
        meshRenderer          = GetComponent<Renderer>();
        Material[] tmpMats    = meshRenderer.materials;
        tmpMats[0]            = _mat;
        meshRenderer.materials = tmpMats;

        meshFilter = GetComponent<MeshFilter>();
        meshFilter.mesh = meshList[_index]; 
    }
}
