// Stand-in for the MeshCombiner package: counts combine requests, builds no mesh.
using UnityEngine;

public class MeshCombiner : MonoBehaviour
{
    public int combineCount;

    public void CombineMeshes(bool showCreatedMeshInfo) => combineCount++;
}
