/*
 * Drives a placed clicker that looks for a free, clickable receiver within its radius on the Build
 * layer, claims it, moves its cursor object there and, after a short click animation, fires the
 * receiver's event. Update runs the search timer. CheckForReceivers claims one receiver at a time
 * by linking both sides. The ClickReceiver coroutine clears both links once the event fires, which
 * allows the next search.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_Clicker : MonoBehaviour
{
    public GameObject mouseGO;
    public Build_ClickerReceiver clickerReceiver;
    public Renderer mesh;

    public Texture mouse_Idle;
    public Texture mouse_Clicking;

    /// <summary>
    /// Search interval with ±10% jitter applied once in Start, e.g. 2 s becomes 1.8–2.2 s, so
    /// clickers placed together don't search in step.
    /// </summary>
    private float _timeToSearch;

    [Space]
    public float radius = 4f;
    public float speedToClick = 1f;
    public float timeToSearch = 2f;

    public Build_RangeConfig build_RangeConfig;

    /// <summary>
    /// Starts at 0, so the first search happens on the first frame after placement.
    /// </summary>
    private float timeToClick;
    public GardenItem gardenItem;

    private void Start()
    {
        build_RangeConfig.radius = radius;
        _timeToSearch = timeToSearch * UnityEngine.Random.Range(0.9f, 1.1f);
    }

    void Update()
    {
        if (!gardenItem.objectPlaced)
            return;
        timeToClick -= Time.deltaTime;
        if (timeToClick <= 0)
        {
            timeToClick = _timeToSearch;
            CheckForReceivers();
        }
    }

    void CheckForReceivers()
    {
        // Holds off searching while a claimed receiver is still being clicked; the coroutine
        // clears this field.
        if(clickerReceiver != null)
            return;
        Collider[] foundRes = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));
        if(foundRes.Length >= 1)
        {
            for (int i = 0; i < foundRes.Length-1; i++)
            {
                // Each pass picks a random collider, so the same one can be drawn again; the first
                // clickable, unclaimed receiver ends the loop.
                Build_ClickerReceiver receiver = foundRes[UnityEngine.Random.Range(0, foundRes.Length)].GetComponent<Build_ClickerReceiver>();
                if (receiver != null && receiver.canClick)
                {
                    if(receiver.currClicker == null)
                    {
                        receiver.currClicker = this;
                        clickerReceiver = receiver;
                        LeanTween.move(mouseGO, receiver.transform.position + receiver.offset, speedToClick).setEase(LeanTweenType.easeInOutExpo);

                        mesh.material.SetTexture("_BaseMap", mouse_Clicking);
                        StartCoroutine("ClickReceiver");
                        break;
                    }
                }
            }
        }
    }

    IEnumerator ClickReceiver()
    {
        // Waits out the move tween plus 0.1 s before pressing.
        yield return new WaitForSeconds(speedToClick+0.1f);
        LeanTween.moveLocal(mouseGO, mouseGO.transform.localPosition + new Vector3(0, -0.15f, 0), 0.5f).setEase(LeanTweenType.punch);
        LeanTween.scale(mouseGO, new Vector3(1.05f, 0.95f, 1.05f), 0.5f).setEase(LeanTweenType.punch);
        
        yield return new WaitForSeconds(0.25f);
        clickerReceiver.onClickEvent.Invoke();
        clickerReceiver.currClicker = null;
        clickerReceiver = null;
        AudioManager2.instance.PlaySound_Local("Build_Clicker_Click", mouseGO.transform.position, 3f, 15f);
        yield return new WaitForSeconds(0.75f);
        LeanTween.moveLocal(mouseGO, new Vector3(0, 1.1122f, 0), speedToClick).setEase(LeanTweenType.easeInOutExpo);
        yield return new WaitForSeconds(speedToClick / 2.0f);
        mesh.material.SetTexture("_BaseMap", mouse_Idle);
    }
}
