/*
 * Advances a 0–1 day clock each frame, counts days, and derives day or night from the sunrise and
 * sunset fractions. When dynamic is on, a random weather may be chosen each time the clock wraps
 * past 1. Weather comes from weatherList by index: ApplyWeatherInfo clamps the index and takes
 * that entry's fog gradient, and ApplyRain starts or stops the rain sound and particles.
 * ApplyLightAndFog turns time and weather into sun rotation, sun intensity and fog. A switch
 * between day and night fires the current island biome's night events. The menu builds one card
 * per weather, highlights the current one and takes player control away while open.
 */
using System.Collections.Generic;
using UnityEngine;

public class DayNightCycle : MonoBehaviour
{
    public static DayNightCycle instance;

    public enum TimeOfDay
    {
        Day,
        Night
    }

    public enum Weather
    {
        Sunny,
        Cloudy,
        Rain,
        Storm,
        Fog
    }

    [Header("Time")]
    public TimeOfDay timeOfDay;
    // Fraction of the day: 0 is midnight, 0.5 is noon.
    [Range(0f, 1f)]
    public float time = 0.3f;
    public int days;
    /// <summary>
    /// Real seconds per full day at speed 1; 720 means the clock gains 1/720 each second.
    /// </summary>
    public float dayDurationSeconds = 720f;
    [Range(0f, 1f)]
    public float sunriseTime = 0.25f;
    [Range(0f, 1f)]
    public float sunsetTime = 0.75f;
    /// <summary>
    /// Multiplies the clock's rate; 0 freezes time.
    /// </summary>
    private float timeSpeed = 1f;

    [Header("Weather")]
    public WeatherInfo[] weatherList;
    public int currWeather;
    public WeatherInfo currWeatherInfo;
    // Dynamic picks a random weather every new day; static keeps the chosen one.
    public bool dynamic = true;
    public AudioSource rainSound;
    public ParticleSystem rainParticles;
    /// <summary>
    /// Only gates the rain sound and particles; ApplyLightAndFog still dims the sun for rain
    /// without checking it.
    /// </summary>
    private bool rainAllowed = true;

    [Header("Light & Fog")]
    public Light sunLight;
    public float sunMaxIntensity = 1f;
    public float sunYaw = 170f;
    public Gradient fogColor;
    public float baseFogDensity = 0.01f;
    public AnimationCurve fogDensityBiome = AnimationCurve.Linear(0f, 1f, 1f, 1f);
    // False while underground, where caves and mines set their own fog.
    public bool DEBUG_FOGWORKS = true;

    [Header("Menu")]
    public GameObject menuGO;
    public Transform weatherTypesParent;
    public UI_WeatherType weatherTypePrefab;
    private readonly List<UI_WeatherType> weatherTypeCards = new List<UI_WeatherType>();

    private void Awake()
    {
        instance = this;

        ApplyWeatherInfo();
        // Setting the phase from the starting time means the first Update compares against the
        // true phase and fires no night event for a change that didn't happen.
        timeOfDay = GetTimeOfDay(time);
    }

    private void Start()
    {
        if (menuGO != null) menuGO.SetActive(false);
        ApplyWeatherInfo();
        ApplyRain();
        ApplyLightAndFog();
    }

    private void Update()
    {
        // Example: a 0.02 s frame at speed 1 with a 720 s day adds about 0.0000278.
        time += Time.deltaTime * timeSpeed / dayDurationSeconds;
        if (time >= 1f)
        {
            // Keeps only the fraction, and counts one day even if one step passed several.
            time -= Mathf.Floor(time);
            days++;
            // The random pick can repeat the current weather.
            if (dynamic && weatherList != null && weatherList.Length > 0)
                SetWeather(Random.Range(0, weatherList.Length));
        }

        // The phase is saved before it is recomputed so a change can be detected this frame.
        TimeOfDay before = timeOfDay;
        timeOfDay = GetTimeOfDay(time);
        // The current island's biome hears when night starts and ends (its star rain).
        if (timeOfDay != before && IslandsManager.instance.currIsleParentGenerator != null)
        {
            BiomeInfo biome = IslandsManager.instance.currIsleParentGenerator.biomeInfo;
            (timeOfDay == TimeOfDay.Night ? biome.onStartNightEvent : biome.onEndNightEvent).Invoke();
        }
        ApplyLightAndFog();
    }

    private TimeOfDay GetTimeOfDay(float _time)
    {
        // With the defaults, 0.25 counts as day and 0.75 as night. If sunrise were later than
        // sunset, no time would be day.
        return _time >= sunriseTime && _time < sunsetTime ? TimeOfDay.Day : TimeOfDay.Night;
    }

    public void SetTimeSpeed(float _speed)
    {
        timeSpeed = _speed;
    }

    public void SetWeather(int _index)
    {
        currWeather = _index;
        ApplyWeatherInfo();
        ApplyRain();

        // Card i matches weather i because UpdateWeatherPanel adds the cards in weatherList order.
        for (int i = 0; i < weatherTypeCards.Count; i++)
        {
            if (weatherTypeCards[i] != null) weatherTypeCards[i].SetHighlight(i == currWeather);
        }
    }

    private void ApplyWeatherInfo()
    {
        if (weatherList == null || weatherList.Length == 0) return;

        // An out-of-range index, from a load or SetWeather, becomes the nearest valid one and is
        // written back.
        currWeather = Mathf.Clamp(currWeather, 0, weatherList.Length - 1);
        currWeatherInfo = weatherList[currWeather];
        // A weather without its own gradient leaves the previous fog gradient in place.
        if (currWeatherInfo != null && currWeatherInfo.fogColor != null) fogColor = currWeatherInfo.fogColor;
    }

    public void ToggleRainSound(bool _state)
    {
        rainAllowed = _state;
        ApplyRain();
    }

    private void ApplyRain()
    {
        // Raining needs both permission and a positive rainPercentage, which also sets the sound's
        // volume.
        bool raining = rainAllowed && currWeatherInfo != null && currWeatherInfo.rainPercentage > 0f;

        if (rainSound != null)
        {
            if (raining)
            {
                rainSound.volume = currWeatherInfo.rainPercentage;
                if (!rainSound.isPlaying) rainSound.Play();
            }
            else if (rainSound.isPlaying)
            {
                rainSound.Stop();
            }
        }

        if (rainParticles != null)
        {
            if (raining && !rainParticles.isPlaying) rainParticles.Play();
            else if (!raining && rainParticles.isPlaying) rainParticles.Stop();
        }
    }

    private void ApplyLightAndFog()
    {
        // 1 at noon, 0 from sunset to sunrise.
        float daylight = Mathf.Clamp01(Mathf.Sin(Mathf.InverseLerp(sunriseTime, sunsetTime, time) * Mathf.PI));
        // Outside day, InverseLerp clamps to 0 or 1, and sin(π) in floats isn't exactly 0; this
        // forces darkness. Example with the defaults: time 0.375 gives InverseLerp 0.25 and
        // daylight sin(π/4) ≈ 0.71.
        if (timeOfDay == TimeOfDay.Night) daylight = 0f;

        bool raining = currWeatherInfo != null && currWeatherInfo.rainPercentage > 0f;

        if (sunLight != null)
        {
            // Pitch -90 at midnight, 0 at 0.25 and 90 at noon.
            sunLight.transform.rotation = Quaternion.Euler(time * 360f - 90f, sunYaw, 0f);
            sunLight.intensity = sunMaxIntensity * daylight * (raining ? currWeatherInfo.sunIntensityInRain : 1f);
        }

        // When off, fog is left to whatever else sets it.
        if (!DEBUG_FOGWORKS) return;

        if (fogColor != null) RenderSettings.fogColor = fogColor.Evaluate(time);

        Vector2 fogMult = currWeatherInfo != null ? currWeatherInfo.fogMult : Vector2.one;
        float biome = fogDensityBiome != null ? fogDensityBiome.Evaluate(time) : 1f;
        // Uses fogMult.x in full daylight and fogMult.y at night. Example: base 0.01, biome 1,
        // fogMult (1, 3), daylight 0.5 gives 0.02.
        RenderSettings.fogDensity = baseFogDensity * biome * Mathf.Lerp(fogMult.y, fogMult.x, daylight);
    }

    public void UpdateFromLoad()
    {
        // Wraps a loaded time into [0, 1) before the phase and visuals are recomputed.
        time = Mathf.Repeat(time, 1f);
        timeOfDay = GetTimeOfDay(time);
        ApplyWeatherInfo();
        ApplyRain();
        ApplyLightAndFog();
    }

    public void ToggleMenu(bool _state)
    {
        if (menuGO != null) menuGO.SetActive(_state);

        if (_state)
        {
            InventoryManager.instance.HideBars();
            InteractManager.instance.ToggleInteractGroup(false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
            // CloseMenu sets this back to -1.
            PlayerGarden.instance.inMenu = 16;
            PlayerGardenInventory.instance.ResetItemInHand();
            // The weather panel is rebuilt each time the menu opens.
            UpdateWeatherPanel();
        }
    }

    private void UpdateWeatherPanel()
    {
        // The list is cleared even on early return, so SetWeather never highlights stale cards.
        weatherTypeCards.Clear();
        if (weatherTypesParent == null || weatherTypePrefab == null || weatherList == null) return;

        for (int i = weatherTypesParent.childCount - 1; i >= 0; i--)
        {
            // Destroy takes effect at the end of the frame, so the old children stay until then.
            Destroy(weatherTypesParent.GetChild(i).gameObject);
        }

        for (int i = 0; i < weatherList.Length; i++)
        {
            UI_WeatherType card = Instantiate(weatherTypePrefab, weatherTypesParent);
            card.initialSortZ = i;
            card.SetInfo(i, weatherList[i], i == currWeather);
            weatherTypeCards.Add(card);
        }
    }

    public void CloseMenu()
    {
        // ToggleMenu(false) only hides the menu object; the HUD, cursor lock, camera rotation and
        // menu state are restored here.
        ToggleMenu(false);
        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
    }
}
