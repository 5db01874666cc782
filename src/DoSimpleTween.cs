/*
 * Plays a squash-and-stretch scale tween on this object. Any running tween is cancelled first, and
 * the scale is reset to one, so repeated calls always start from the same base.
 */
using TMPro;
using UnityEngine;

public class DoSimpleTween : MonoBehaviour
{
    public Vector3 targetScale = new Vector3(1.05f, 0.95f, 1.05f);
    public float tweemTime;
    public LeanTweenType leanTweenType;

    public void Tween()
    {
        LeanTween.cancel(gameObject);
        // Without this reset, a call made in mid-tween would start from a partly scaled size and
        // drift from the intended target.
        transform.localScale = Vector3.one;

        LeanTween.scale(gameObject, targetScale, tweemTime).setEase(leanTweenType);
    }
}
