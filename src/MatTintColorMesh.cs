/*
 * Flashes one renderer. It lowers the shader's _TextureImpact and raises _UnityShadowSharpness2,
 * then restores 1 and 0 after effect_Flash_duration. Start caches the material and flashes once on
 * spawn. FlashFromStart re-reads the material first, so it also works before Start has run. Both
 * entry points skip when save_flashing is -1, and both stop a running flash first, so overlapping
 * calls restart the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatTintColorMesh : MonoBehaviour
{
    public Renderer meshRenderer;
    private Material rendererMat;

    [Header("EFFECT : FLASH")]
    public float effect_Flash_duration = 0.15f;
    [Range(0.01f, 1)]
    public float effect_Flash_textureImpact = 0.8f;
    public float effect_Flash_glow = 3;
    IEnumerator effect_Flash_Coroutine;

    private void Start()
    {
        // This must run before FlashMe, because FlashRoutine writes to rendererMat.
        rendererMat = meshRenderer.material;

        FlashMe();
    }

    public void FlashFromStart()
    {
        if (PauseUI.instance.save_flashing == -1) { return; }

        rendererMat = meshRenderer.material;


        if (effect_Flash_Coroutine != null)
        {
            StopCoroutine(effect_Flash_Coroutine);
        }

        if (meshRenderer.gameObject.activeInHierarchy)
        {
            effect_Flash_Coroutine = FlashRoutine();
            StartCoroutine(effect_Flash_Coroutine);
        }
    }
    public void FlashMe()
    {

        if (PauseUI.instance.save_flashing == -1) { return; }

        if (effect_Flash_Coroutine != null)
        {
            StopCoroutine(effect_Flash_Coroutine);
        }

        if (meshRenderer.gameObject.activeInHierarchy)
        {
            effect_Flash_Coroutine = FlashRoutine();
            StartCoroutine(effect_Flash_Coroutine);
        }
    }
    IEnumerator FlashRoutine()
    {
        // With the defaults, the texture drops to 0.8 weight and glow rises to 3 for 0.15 s.
        rendererMat.SetFloat("_TextureImpact", effect_Flash_textureImpact);
        rendererMat.SetFloat("_UnityShadowSharpness2", effect_Flash_glow);

        yield return new WaitForSeconds(effect_Flash_duration);

        // Fixed values 1 and 0 are restored, not whatever the material held before the flash.
        rendererMat.SetFloat("_TextureImpact", 1);
        rendererMat.SetFloat("_UnityShadowSharpness2", 0);
    }
}
