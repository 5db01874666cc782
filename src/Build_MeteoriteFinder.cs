/*
 * Runs a meteorite finder build. OpenMenu opens the finder UI unless a mission is running, and
 * StartBeaconAnimation marks a mission active and plays a scripted beacon launch. DoBeaconAnim
 * raises the beacon, launches it with camera shake and fire, keeps it hidden for 60 seconds, then
 * lands it again. isInMission clears only at the end of the sequence, so the whole animation
 * blocks the menu.
 */
using System.Collections;
using UnityEngine;

public class Build_MeteoriteFinder : MonoBehaviour
{
    public GardenItem gardenItem;
    public GameObject beaconGO;
    public rotateCube rotateCube;
    public AudioSource sfx_BeaconMotor;
    public DoSimpleTween doSimpleTween;
    public ParticleSystem fireParticles;
    /// <summary>
    /// True from StartBeaconAnimation until the coroutine's last step; this value is not saved.
    /// </summary>
    private bool isInMission;

    public void OpenMenu()
    {
        if (!gardenItem.objectPlaced)
            return;
        if (isInMission)
        {
            doSimpleTween.Tween();
            AudioManager2.instance.PlaySound("Cancel");
        }
        else
        {
            AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
            UI_MeteoriteFinderManager.instance.ToggleMenu(true, this);
            doSimpleTween.Tween();
        }
    }

    public void StartBeaconAnimation()
    {
        isInMission = true;
        // The coroutine is started by its method name string, and Unity can also stop it by that
        // name.
        StartCoroutine("DoBeaconAnim");
    }

    /// <summary>
    /// The waits total 2+3+2+60+1+5+3+1 = 77 seconds of scaled time before isInMission clears.
    /// </summary>
    private IEnumerator DoBeaconAnim()
    {
        AudioManager2.instance.PlaySound_Local("Build_MeteorFinder_Prepare1", transform.position, 3f, 15f);
        yield return new WaitForSeconds(2f);
        LeanTween.moveLocal(beaconGO, new Vector3(0.0f, 0.45f, 0.0f), 2f).setEase(LeanTweenType.easeInQuart);
        AudioManager2.instance.PlaySound_Local("Build_MeteorFinder_Prepare2", transform.position, 3f, 15f);
        sfx_BeaconMotor.Play();
        yield return new WaitForSeconds(3f);
        AudioManager2.instance.PlaySound_Local("Build_MeteorFinder_Launch1", transform.position, 3f, 15f);
        AudioManager2.instance.PlaySound_Local("Build_MeteorFinder_Launch2", transform.position, 3f, 15f);
        CameraShake.instance.Add(0.3f, 8f, 0.65f, CameraShakeTarget.Position,
            CameraShakeAmplitudeCurve.FadeInOut75);
        fireParticles.Play();
        LeanTween.moveLocal(beaconGO, new Vector3(0.0f, 100f, 0.0f), 5f).setEase(LeanTweenType.easeOutQuart);
        yield return new WaitForSeconds(2f);
        // Shrinking to zero while the beacon is still rising hides it during the 60-second wait,
        // and the next tween restores full size.
        LeanTween.scale(beaconGO, new Vector3(0.0f, 0.0f, 0.0f), 3f).setEase(LeanTweenType.easeOutExpo);
        yield return new WaitForSeconds(60f);
        LeanTween.scale(beaconGO, new Vector3(1f, 1f, 1f), 3f).setEase(LeanTweenType.easeInExpo);
        yield return new WaitForSeconds(1f);
        LeanTween.moveLocal(beaconGO, new Vector3(0.0f, 0.45f, 0.0f), 5f).setEase(LeanTweenType.easeOutQuart);
        yield return new WaitForSeconds(5f);
        AudioManager2.instance.PlaySound_Local("Build_MeteorFinder_Prepare2", transform.position, 3f, 15f);
        fireParticles.Stop();
        yield return new WaitForSeconds(3f);
        sfx_BeaconMotor.Stop();
        LeanTween.moveLocal(beaconGO, new Vector3(0.0f, 0.0f, 0.0f), 5f).setEase(LeanTweenType.easeOutExpo);
        AudioManager2.instance.PlaySound_Local("Build_MeteorFinder_Land", transform.position, 3f, 15f);
        yield return new WaitForSeconds(1f);
        isInMission = false;
    }
}
