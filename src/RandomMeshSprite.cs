using UnityEngine;

public class RandomMeshSprite : MonoBehaviour
{
    public Renderer mesh;

    public Texture[] sprites;

    // Start is called before the first frame update
    void Start()
    {
        // Uses the shader's "_BaseMap" property, so the material must expose it.
        mesh.material.SetTexture("_BaseMap", sprites[Random.Range(0, sprites.Length)]);
    }
}
