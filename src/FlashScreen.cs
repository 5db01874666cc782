/*
 * Tints a full-screen Image in one of three colours and fades its alpha to zero, hiding the image
 * once clear. Each new flash replaces the current colour and alpha outright. No flash is shown
 * when the pause menu's flashing setting is -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashScreen : MonoBehaviour
{
    public static FlashScreen instance;

    public Image flashImage;
    public Color healthColor = new Color(0f, 1f, 0f, 0.3f);
    public Color damageColor = new Color(1f, 0f, 0f, 0.45f);
    public Color moneyColor = new Color(1f, 0.85f, 0f, 0.3f);
    public float fadeSpeed = 1.5f;

    /// <summary>
    /// Clear has alpha 0, so Update does nothing until the first flash.
    /// </summary>
    private Color currColor = Color.clear;

    private void Awake()
    {
        instance = this;
    }

    public void HealthBonus()
    {
        Flash(healthColor);
    }

    public void TookDamage()
    {
        Flash(damageColor);
    }

    public void MoneyBonus()
    {
        Flash(moneyColor);
    }

    private void Flash(Color _color)
    {
        if (PauseUI.instance != null && PauseUI.instance.save_flashing == -1) return;

        currColor = _color;
        UpdateImage();
    }

    private void Update()
    {
        if (currColor.a <= 0f) return;

        // Uses scaled time, so the fade halts while timeScale is 0. Example: alpha 0.45 at speed
        // 1.5 fades in 0.3 s.
        currColor.a = Mathf.MoveTowards(currColor.a, 0f, Time.deltaTime * fadeSpeed);
        UpdateImage();
    }

    private void UpdateImage()
    {
        if (flashImage == null) return;

        flashImage.color = currColor;
        flashImage.enabled = currColor.a > 0f;
    }
}
