/*
 * An asset holding one weather's name, icon and DayNightCycle weather value, plus its look: fog,
 * sky and cloud colours and speeds, rain amount and lighting in rain.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Weather Info", menuName = "Weather Info")]
public class WeatherInfo : ScriptableObject
{
    public string weatherName;
    public Sprite weatherIcon;

    public DayNightCycle.Weather weather;

    [Space]
    public Vector2 fogMult;
    public Gradient fogColor;

    public Color dayTopColor;
    public Color dayBottomColor;

    public Vector2 cloudsSpeed;
    public Vector2 cloudCutoff;
    public Color cloudDayEdgeColor;
    public Color cloudDayMainColor;
    public Color cloudDayUnderColor;
    public Color cloudNightMainColor;

    /// <summary>
    /// The 0 to 1 limit applies only to editing in the inspector, and code can still assign other
    /// values.
    /// </summary>
    [Range(0f, 1f)]
    public float rainPercentage;
    [Range(0f, 1f)]
    public float sunIntensityInRain;
    [Range(0f, 1f)]
    public float shadowsIntensityInRain;
    public bool canWetCrops;
}
