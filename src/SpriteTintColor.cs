/*
 * Drives sprite shader effects through material properties. FlashMe sets _HitEffectBlend for a
 * short hit flash. ToggleEffect_Cobweb stores the cobweb flag, and when it is turned off, pushes
 * the cobweb color to the material with zero alpha.
 */
using UnityEngine;
using System.Collections;

public class SpriteTintColor : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    //EFFECT : FLASH
    public Color effect_Flash_Color;
    [Header("EFFECT : FLASH")]
    public float effect_Flash_duration = 0.2f;
    IEnumerator effect_Flash_Coroutine;

    //EFFECT : COBWEB
    [Header("EFFECT : COBWEB")]
    public bool effect_Cobweb;
    public Color effect_Cobweb_Color;
    public AnimationCurve effect_Cobweb_Curve;
    public float effect_Cobweb_SpeedMult = 1f;
    public float effect_Cobweb_Time;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void FlashMe()
    {
        // Stopping a flash that is still running restarts the timer on repeated hits, so an older
        // flash cannot reset the blend while a newer one is still showing.
        if (effect_Flash_Coroutine != null)
        {
            StopCoroutine(effect_Flash_Coroutine);
        }
        // No flash is started while the sprite's object is inactive in the hierarchy.
        if (spriteRenderer.gameObject.activeInHierarchy)
        {
            effect_Flash_Coroutine = FlashRoutine();
            StartCoroutine(effect_Flash_Coroutine);
        }
    }
    IEnumerator FlashRoutine()
    {
        spriteRenderer.material.SetFloat("_HitEffectBlend", 0.1f);
        yield return new WaitForSeconds(effect_Flash_duration);
        spriteRenderer.material.SetFloat("_HitEffectBlend", 0f);
    }

    public void ToggleEffect_Cobweb(bool _state)
    {
        effect_Cobweb = _state;
        if(!_state)
        {
            // Only alpha is cleared, and the rest of the stored color stays for later use.
            effect_Cobweb_Color.a = 0f;
            spriteRenderer.material.SetColor("_Effect_Cobweb", effect_Cobweb_Color);
        }
    }
}
