/*
 * Runs the language picker. Start numbers each UI_SetLanguage entry by its array position, then
 * loads the starting language a little later. On first launch with Steam active, that is the Steam
 * client language. Otherwise it is the saved PlayerPrefs index or defaultLanguage. Choosing a
 * language saves the index, updates the flag and the play button text, and swaps the flag list for
 * a restart alert. AcceptRestart or reopening the menu dismisses the alert.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class MainMenuLanguage : MonoBehaviour
{
    public static MainMenuLanguage instance;

    public GameObject panelGO;
    public Image flagImage;
    public GameObject flagsGroupGO;
    public GameObject restartAlertGO;
    public TextMeshProUGUI restartAlertText;

    [Space]
    public int defaultLanguage;
    public int currLanguage;

    [Space]
    public UI_SetLanguage[] languagesList;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Array order defines each language's index. That index is what gets saved, and the Steam
        // mapping below must agree with it.
        for (int i = 0; i < languagesList.Length; i++)
        {
            languagesList[i].languageIndex = i;
        }

        // This runs 0.1 s after Start, and SteamIntegration.instance must be set by then.
        Invoke("LoadLanguage", 0.1f);
    }

    public void SetLanguage(int _languageIndex)
    {
        currLanguage = _languageIndex;
        // Once this key exists, later launches skip the Steam lookup and read the saved index.
        PlayerPrefs.SetInt("LanguageIndex", currLanguage);
        UpdateLanguageFlag();

        if (MainMenuManager.instance != null)
        {
            MainMenuManager.instance.UpdatePlayButtonText();
        }

        flagsGroupGO.SetActive(false);
        restartAlertGO.SetActive(true);
        string _restartAlert = LocalizationManager.GetTranslation_TermIfNull("OptionsMenu/RESTART ALERT", "RESTART ALERT");
        restartAlertText.text = _restartAlert;
    }

    void LoadLanguage()
    {
        // Steam's language applies only before any choice is saved. A Steam language not listed
        // below leaves currLanguage at its inspector value.
        if (SteamIntegration.instance.SteamIsActive && !PlayerPrefs.HasKey("LanguageIndex"))
        {
            string _language = Steamworks.SteamApps.GameLanguage;
            if (_language == "english")
            {
                currLanguage = 0;
            }
            else if (_language == "spanish")
            {
                currLanguage = 1;
            }
            else if (_language == "german")
            {
                currLanguage = 2;
            }
            else if (_language == "schinese")
            {
                currLanguage = 3;
            }
            else if (_language == "tchinese")
            {
                currLanguage = 4;
            }
            else if (_language == "japanese")
            {
                currLanguage = 5;
            }
            else if (_language == "portuguese")
            {
                currLanguage = 6;
            }
            else if (_language == "koreana")
            {
                // For example, Steam reporting "koreana" selects index 7, so entry 7 of
                // languagesList must be that language.
                currLanguage = 7;
            }
            else if (_language == "french")
            {
                currLanguage = 8;
            }
            else if (_language == "turkish")
            {
                currLanguage = 9;
            }
            else if (_language == "italian")
            {
                currLanguage = 10;
            }
            else if (_language == "polish")
            {
                currLanguage = 11;
            }
            else if (_language == "hungarian")
            {
                currLanguage = 12;
            }
            else if (_language == "romanian")
            {
                currLanguage = 13;
            }
            else if (_language == "thai")
            {
                currLanguage = 14;
            }
            else if (_language == "vietnamese")
            {
                currLanguage = 15;
            }
            else if (_language == "czech")
            {
                currLanguage = 16;
            }
            else if (_language == "russian")
            {
                currLanguage = 17;
            }
            else if (_language == "ukrainian")
            {
                currLanguage = 18;
            }
            else if (_language == "brazilian")
            {
                currLanguage = 19;
            }
            else if (_language == "latam")
            {
                currLanguage = 20;
            }
        }
        else
        {
            if (!PlayerPrefs.HasKey("LanguageIndex"))
            {
                currLanguage = defaultLanguage;
            }
            else
            {
                currLanguage = PlayerPrefs.GetInt("LanguageIndex");
            }
        }

        // currLanguage must be a valid index into languagesList here, whether it came from Steam,
        // PlayerPrefs or defaultLanguage.
        languagesList[currLanguage].SetLanguage_Load();
        UpdateLanguageFlag();
    }

    void UpdateLanguageFlag()
    {
        flagImage.sprite = languagesList[currLanguage].flagSprite;
    }

    /// <summary>
    /// Opening always shows the flag list and hides any pending restart alert. Closing leaves both
    /// as they were.
    /// </summary>
    public void ToggleMenu(bool _state)
    {
        panelGO.SetActive(_state);

        if (_state)
        {
            flagsGroupGO.SetActive(true);
            restartAlertGO.SetActive(false);
        }
    }

    /// <summary>
    /// Returns from the alert to the flag list. The new language was already saved in SetLanguage.
    /// </summary>
    public void AcceptRestart()
    {
        flagsGroupGO.SetActive(true);
        restartAlertGO.SetActive(false);
    }
}
