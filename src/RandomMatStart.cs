/*
 * On start, puts a random material from materialsList into the renderer's first slot, unless a
 * saved game is being loaded.
 */
using UnityEngine;

public class RandomMatStart : MonoBehaviour
{
    public Material[] materialsList;

    Renderer meshRenderer;

    void Start()
    {
        UpdateBlockMatDelay();
    }

    void UpdateBlockMatDelay()
    {
        if (!LoadDataToGame.loadData)
        {
            ChangeMat();
        }
    }

    public void ChangeMat()
    {
        Material _mat = materialsList[Random.Range(0, materialsList.Length)];

        meshRenderer             = GetComponent<Renderer>();
        // Renderer.materials returns a copy of the array, so the changed array must be assigned
        // back.
        Material[] myMaterials   = meshRenderer.materials;
        myMaterials[0]           = _mat;
        meshRenderer.materials   = myMaterials;
    }
}
