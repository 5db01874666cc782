/*
 * Changing the song resets the antenna and turns it by a random whole angle from 35 to 164
 * degrees, plays a sound, switches the music and unlocks an achievement.
 */
using UnityEngine;

public class Build_Radio : MonoBehaviour
{
    public Transform antenaTrans;

    public void ChangeSong()
    {
        antenaTrans.localRotation = Quaternion.identity;
        antenaTrans.Rotate(new Vector3(0,0,1),Random.Range(35,165));

        AudioManager2.instance.PlaySound("Build_Radio_ChangeSong");
        MusicManager.instance.ChangeSongWithRadio();

        SteamIntegration.instance.UnlockAchievement("Next", 47);
    }
}
