/*
 * Fades a light over 0.5 seconds with LeanTween, from its current intensity to finalIntensity or
 * to zero. It turns the Light component off whenever the intensity is exactly zero.
 */
using UnityEngine;

public class DynamicLightNear : MonoBehaviour
{
    public Light _light;

    public float finalIntensity = 1f;

    public bool state;

    


 
    public void ToggleLightState_On()
    {

        // state makes repeated calls in the same direction do nothing, so a fade already running
        // is not restarted.
        if (state)
            return;

        state = true;

        // Cancelling first stops an unfinished fade the other way. The new tween then starts from
        // the current intensity, so there is no jump.
        LeanTween.cancel(gameObject);

        LeanTween.value(gameObject, UpdateLight, _light.intensity, finalIntensity, 0.5f).setEase(LeanTweenType.linear);
    }

    public void ToggleLightState_Off()
    {
        if (!state)
            return;


        state = false;

        LeanTween.cancel(gameObject);

        LeanTween.value(gameObject, UpdateLight, _light.intensity, 0, 0.5f).setEase(LeanTweenType.linear);

    }


    private void UpdateLight(float _intensity)
    {
        _light.intensity = _intensity;


        // Only an intensity of exactly 0 disables the light. Any other value, however small, keeps
        // it enabled.
        if (_light.intensity == 0)
            _light.enabled = false;
        else
            _light.enabled = true;
    }
}
