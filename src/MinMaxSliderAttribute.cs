/*
 * Stores min and max bounds as an inspector PropertyAttribute. LightFlicker and LightLifeDecay use
 * it on their Vector2 time ranges.
 */
using UnityEngine;

public class MinMaxSliderAttribute : PropertyAttribute
{
    public readonly float max;
    public readonly float min;

    public MinMaxSliderAttribute(float min_, float max_)
    {
        min = min_;
        max = max_;
    }

}
