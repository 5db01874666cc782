/*
 * Lets the player open the day-night menu and switch the global DayNightCycle between dynamic and
 * static weather. TogglePermanentClimate inverts the shared dynamic flag and spins two parts by
 * half a turn. It then refreshes interaction prompts and posts a localized chat line naming the
 * new mode. ToggleOutline_Tower switches an outline shader value on the listed meshes.
 */
using UnityEngine;

public class Build_WeatherController : MonoBehaviour
{
    public GardenItem gardenItem;
    public Interactable interactable;
    public Transform rotatingPart1Trans;
    public Transform rotatingPart2Trans;
    public GameObject[] modelMeshesFinal;

    public void OpenTeleportMenu()
    {
        // The menu opens only once the building is placed.
        if (!gardenItem.objectPlaced) return;

        AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
        DayNightCycle.instance.ToggleMenu(true);
    }
    public void TogglePermanentClimate()
    {
        AudioManager2.instance.PlaySound("Build_WeatherController_ChangeMode");
        // The flag lives on the DayNightCycle singleton, so the change is global rather than per
        // building.
        DayNightCycle.instance.dynamic = !DayNightCycle.instance.dynamic; 
        LeanTween.cancel(rotatingPart1Trans.gameObject);
        // Any running spin is cancelled first, and the target is 180 degrees past the part's
        // current world angle.
        LeanTween.rotate(rotatingPart1Trans.gameObject, rotatingPart1Trans.eulerAngles + new Vector3(0, 180, 0), 0.5f).setEase(LeanTweenType.easeOutExpo);
        LeanTween.cancel(rotatingPart2Trans.gameObject);
        // The second part turns more slowly, over one second instead of half a second.
        LeanTween.rotate(rotatingPart2Trans.gameObject, rotatingPart2Trans.eulerAngles + new Vector3(0, 180, 0), 1f).setEase(LeanTweenType.easeOutExpo); 
        UpdateKeyTips();
        InteractManager.instance.UpdateKeyTips();
        string modeString = "";
        if (DayNightCycle.instance.dynamic)
        {
            modeString = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Dynamic", "Dynamic");
        }
        else
        {
            modeString = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Static", "Static");
        }
        var tString = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Weather mode changed to:", "Weather mode changed to:");
        // Produces e.g. "Weather mode changed to: Static" with the mode in yellow, logged in grey.
        InventoryManager.instance.AddChatlog(tString + " <color=yellow>" + modeString+ "</color>", Color.grey);
    }
    public void UpdateKeyTips()
    {
        string keyWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Toggle weather mode", "Toggle weather mode");
        interactable.interactHint = keyWord;
    }
    public void ToggleOutline_Tower(bool _state)
    {
        if (_state)
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                // Reading .material gives each renderer its own material instance; 1.05 turns the
                // outline on and 0 turns it off.
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 1.05f);
            }
        }
        else
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0f);
            }
        }
    }
}
