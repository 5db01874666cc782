/*
 * Flashes every sprite in spriteRenderer. It sets a shader float to 5 for effect_Flash_duration,
 * then back to 0. A new flash stops the stored coroutine first. No flash happens while the pause
 * settings' save_flashing is -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatTintColor : MonoBehaviour
{

    public SpriteRenderer[] spriteRenderer;

    [Header("EFFECT : FLASH")]
    public float effect_Flash_duration = 0.2f;
    public Color effect_Flash_Color;
    IEnumerator effect_Flash_Coroutine;

    public void FlashMe()
    {
        if (PauseUI.instance.save_flashing == -1) { return; }

        if (effect_Flash_Coroutine != null)
        {
            StopCoroutine(effect_Flash_Coroutine);
        }
        // A coroutine starts for each renderer active in the hierarchy, and each one touches all
        // renderers. Only the last one started is kept for the next stop. With no active renderer,
        // nothing flashes.
        for (int i = 0; i < spriteRenderer.Length; i++)
        {
            if (spriteRenderer[i].gameObject.activeInHierarchy)
            {
                effect_Flash_Coroutine = FlashRoutine();
                StartCoroutine(effect_Flash_Coroutine);
            }
        }
    }
    IEnumerator FlashRoutine()
    {
        for (int i = 0; i < spriteRenderer.Length; i++)
        {
            // Reading .material gives each renderer its own material instance, so the flash stays
            // on this object.
            spriteRenderer[i].material.SetFloat("_UnityShadowSharpness2", 5);
        }

        yield return new WaitForSeconds(effect_Flash_duration);

        for (int i = 0; i < spriteRenderer.Length; i++)
        {
            spriteRenderer[i].material.SetFloat("_UnityShadowSharpness2", 0);
        }
    }
}
