/*
 * Static helpers that recolour the crosshair Image through the singleton; they do nothing when
 * there is no instance or no image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crosshair : MonoBehaviour
{
    public static Crosshair instance;

    public Image crosshairImage;
    public Color defaultColor = Color.white;

    private void Awake()
    {
        instance = this;

        // Falls back to an Image on the same GameObject.
        if (crosshairImage == null) crosshairImage = GetComponent<Image>();
    }

    // With _setAsDefault the colour also becomes the one SetCrosshairToDefaultColor returns to.
    public static void SetCrosshairColor(Color _color, bool _setAsDefault)
    {
        if (instance == null || instance.crosshairImage == null) return;

        if (_setAsDefault) instance.defaultColor = _color;
        instance.crosshairImage.color = _color;
    }

    public static void SetCrosshairToDefaultColor()
    {
        if (instance == null || instance.crosshairImage == null) return;

        // defaultColor is either the Inspector value or the last colour set with _setAsDefault.
        instance.crosshairImage.color = instance.defaultColor;
    }
}
