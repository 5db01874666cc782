// Stand-in for I2 Localization's SetLanguage component: a language button's target language.
using UnityEngine;

namespace I2.Loc
{
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        public void ApplyLanguage() => LocalizationManager.CurrentLanguage = _Language;
    }
}
