// Stand-in for Progress Bar Pro's ProgressBarPro: holds the fill value (0..1), draws nothing.
using UnityEngine;

public class ProgressBarPro : MonoBehaviour
{
    public float Value;

    public void SetValue(float value, bool skipAnimation = false) => Value = Mathf.Clamp01(value);

    public void SetValue(float current, float max, bool skipAnimation = false) => SetValue(max > 0 ? current / max : 0f, skipAnimation);
}
