using UnityEngine;
using UnityEngine.UI;

public class DeathManager : MonoBehaviour
{
    public static DeathManager instance;

    public int numberOfDeaths;

    [Space]
    public Image flashImage;
    public Color flashColor = new Color(1f, 0f, 0f, 1f);
    // Peak alpha per flash level; level 1 warns, level 2 is the strong one.
    public float[] flashAlphaByLevel = new float[] { 0f, 0.35f, 0.6f };
    public float fadeSpeed = 1f;

    private float currAlpha;

    private void Awake()
    {
        instance = this;
    }

    public void DoFlash(int _level)
    {
        // The accessibility option turns screen flashes off.
        if (PauseUI.instance != null && PauseUI.instance.save_flashing == -1) return;

        _level = Mathf.Clamp(_level, 0, flashAlphaByLevel.Length - 1);
        currAlpha = Mathf.Max(currAlpha, flashAlphaByLevel[_level]);
        UpdateImage();
    }

    private void Update()
    {
        if (currAlpha <= 0f) return;

        // Unscaled, so a flash still fades while the game is paused.
        currAlpha = Mathf.MoveTowards(currAlpha, 0f, Time.unscaledDeltaTime * fadeSpeed);
        UpdateImage();
    }

    private void UpdateImage()
    {
        if (flashImage == null) return;

        flashImage.color = new Color(flashColor.r, flashColor.g, flashColor.b, currAlpha);
        flashImage.enabled = currAlpha > 0f;
    }
}
