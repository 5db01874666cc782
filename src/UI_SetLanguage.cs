/*
 * A language button. It applies its SetLanguage asset, tells MainMenuLanguage its index and, for a
 * fixed set of indices, forces the pixelation setting to 0.5. Start shows a completion percentage
 * when progress is below 100.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.UI;

public class UI_SetLanguage : MonoBehaviour
{
    public int languageIndex;
    public SetLanguage setLanguage;

    public Sprite flagSprite;

    public int progress = 100;

    public TextMeshProUGUI progressText;

    //just for menu
    void Start()
    {
        // A value of 100 hides the label. Any other value shows it, so 85 becomes '85%'.
        if(progress == 100)
        {
            progressText.gameObject.SetActive(false);
        }
        else
        {
            progressText.gameObject.SetActive(true);
            progressText.text = progress.ToString() + "%";
        }
    }

    public void SetLanguage()
    {
        setLanguage.ApplyLanguage();
        MainMenuLanguage.instance.SetLanguage(languageIndex);

        if(languageIndex == 3 || languageIndex == 4 || languageIndex == 5 || languageIndex == 7 || languageIndex == 3 || languageIndex == 11 || languageIndex == 14 || 
            languageIndex == 16 || languageIndex == 17 || languageIndex == 18)
        {
            if (PauseUI.instance != null)
            {
                PauseUI.instance.save_pixelation = 0.5f;
                PlayerPrefs.SetFloat("Pixelation", 0.5f);
                PauseUI.instance.pixelationSlider.value = 1;
                PauseUI.instance.pixelationInputField.text = (PauseUI.instance.save_pixelation * 100).ToString("F0") + "%";
                // The material's pixel size is 5000 minus pixelation times 4350, so 0.5 gives
                // 2825.
                PauseUI.instance.pixelationMat.SetFloat("_PixelSize", 5000 - (PauseUI.instance.save_pixelation * 4350));
            }
            else
            {
                // Without a PauseUI, only the stored preference changes.
                PlayerPrefs.SetFloat("Pixelation", 0.5f);
            }
        }
    }

    public void SetLanguage_Load()
    {
        // Applies the language alone, without notifying the menu or changing pixelation.
        setLanguage.ApplyLanguage();
    }
}
