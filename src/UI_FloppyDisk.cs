/*
 * Drives one floppy-disk button on the PC screen. SetupDisk gives it a random name, a usage cost,
 * and one good and one bad perk from a FloppyDiskInfo. ClickDisk moves the disk between the PC's
 * unused and loaded groups. Each move adds or subtracts its usage from the PC's shared
 * previewProgress, then refreshes the PC's bar, text and install button. The PC must therefore be
 * assigned by SetupDisk before any hover or click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_FloppyDisk : MonoBehaviour
{
    public bool loaded;

    [HideInInspector] public PC pc;

    [Space] public string diskName;
    public int usage;
    public int index = -1;
    public FloppyDiskPerksInfo perkGood;
    public FloppyDiskPerksInfo perkBad;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetupDisk(FloppyDiskInfo _floppyDiskInfo, int _index, PC _pc)
    {
        index = _index;
        pc = _pc;
        diskName = _floppyDiskInfo.possibleNames[Random.Range(0, _floppyDiskInfo.possibleNames.Length)];

        // Each optional name part has an independent 50% chance. The integer Random.Range excludes
        // its maximum, so versions run from v.0.0 to v.2.9.
        if (Random.value <= 0.5f)
        {
            diskName = diskName + " " + _floppyDiskInfo.sufix[Random.Range(0, _floppyDiskInfo.sufix.Length)];
        }

        if (Random.value <= 0.5f)
        {
            diskName = diskName + " v." + Random.Range(0, 3) + "." + Random.Range(0, 10);
        }

        // The float range is inclusive and the result is rounded, so minUsage (20, 45) yields a
        // whole number from 20 to 45.
        usage = Mathf.RoundToInt(Random.Range(_floppyDiskInfo.minUsage.x, _floppyDiskInfo.minUsage.y));
        perkGood = _floppyDiskInfo.perks_Good[Random.Range(0, _floppyDiskInfo.perks_Good.Length)];
        perkBad = _floppyDiskInfo.perks_Bad[Random.Range(0, _floppyDiskInfo.perks_Bad.Length)];
    }

    public void PreviewDisk()
    {
        AudioManager2.instance.PlaySound("UI_PC_FD_Hover");
        pc.PreviewDisk(this);
    }

    public void ClearPreviewDisk()
    {
        pc.ClearPreviewDisk();
    }

    public void ClickDisk()
    {
        if (loaded)
        {
            loaded = false;
            this.transform.SetParent(pc.groupUnused);
            pc.previewProgress = pc.previewProgress - usage;
            pc.FD_UnusedButtonList.Add(this);
            pc.FD_LoadedButtonList.Remove(this);

            // Unloading never leaves progress below zero here, and any total under 100 locks
            // installing again.
            if (pc.previewProgress < 0)
            {
                pc.previewProgress = 0;
            }

            if (pc.previewProgress < 100)
            {
                pc.installButton.interactable = false;
            }

            pc.previewProgressBar.fillAmount = pc.previewProgress / 100f;
            pc.previewProgressText.text = "[" + pc.previewProgress.ToString() + "/100%]";
            AudioManager2.instance.PlaySound("UI_PC_FD_ClickLoad");
            pc.UpdateDisksIndex();
        }
        else
        {
            // A disk can be added only while the total is under 100, so the last one may
            // overshoot: at 80, a disk of usage 30 gives 110, enables install and shows
            // "[110/100%]".
            if (pc.previewProgress < 100)
            {
                loaded = true;
                this.transform.SetParent(pc.groupLoaded);
                pc.previewProgress = pc.previewProgress + usage;
                pc.FD_UnusedButtonList.Remove(this);
                pc.FD_LoadedButtonList.Add(this);

                if (pc.previewProgress >= 100)
                {
                    pc.installButton.interactable = true;
                }
                pc.previewProgressBar.fillAmount = pc.previewProgress / 100f;
                pc.previewProgressText.text = "[" + pc.previewProgress.ToString() + "/100%]";
                AudioManager2.instance.PlaySound("UI_PC_FD_ClickUnload");
                pc.UpdateDisksIndex();
            }
        }
    }
}
