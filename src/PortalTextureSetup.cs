/*
 * Gives each portal camera a new screen-sized render texture with a 24-bit depth buffer. Each
 * texture is shown on its plane through a new material built from the Unlit/ScreenCutoutShader
 * shader, so camera A's image appears on plane A and camera B's on plane B.
 */
using UnityEngine;

public class PortalTextureSetup : MonoBehaviour
{
    public Camera cameraA;
    public Camera cameraB;

    public Material cameraMatA;
    public Material cameraMatB;

    public MeshRenderer planeA;
    public MeshRenderer planeB;

    void Start()
    {
        if (cameraA.targetTexture != null)
        {
            // Any texture already assigned is released before it is replaced.
            cameraA.targetTexture.Release();
        }

        cameraA.targetTexture = new RenderTexture(Screen.width, Screen.height, 24);

        Material m = new Material(Shader.Find("Unlit/ScreenCutoutShader"));
        planeA.material = m;
        m.mainTexture = cameraA.targetTexture;

        if (cameraB.targetTexture != null)
        {
            cameraB.targetTexture.Release();
        }

        cameraB.targetTexture = new RenderTexture(Screen.width, Screen.height, 24);

        Material mm = new Material(Shader.Find("Unlit/ScreenCutoutShader"));
        planeB.material = mm;
        mm.mainTexture = cameraB.targetTexture;
    }
}
