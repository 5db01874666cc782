/*
 * Fades a set of CanvasGroups in or out over 0.15 seconds with LeanTween. Each group's object and
 * its parent Canvas are switched off when alpha reaches 0 and back on otherwise. The state flag
 * makes repeated On or Off calls do nothing until the opposite call arrives.
 */
using UnityEngine;

public class EnableCanvasWhenNear : MonoBehaviour
{
    public CanvasGroup[] canvasGroups;

    public bool state;
    public float finalIntensity = 1;
    public void ToggleCanvasState_On()
    {
        if(state){ return; }
        state = true;

        for (int i = 0; i < canvasGroups.Length; i++)
        {
            GameObject g = canvasGroups[i].gameObject;
            // Cancelling earlier tweens on the group's object stops a half-finished fade in the
            // other direction from overriding this one.
            LeanTween.cancel(g);
            LeanTween.value(g, UpdateCanvas, canvasGroups[i].alpha, finalIntensity, 0.15f).setEase(LeanTweenType.linear);

        }
    }

    public void ToggleCanvasState_Off()
    {
        if(!state){ return; }
        state = false;

        for (int i = 0; i < canvasGroups.Length; i++)
        {
            GameObject g = canvasGroups[i].gameObject;
            LeanTween.cancel(g);
            LeanTween.value(g, UpdateCanvas, canvasGroups[i].alpha, 0, 0.15f).setEase(LeanTweenType.linear);
        }

    }

    /// <summary>
    /// Every group's tween calls this with its own value and writes that value to all groups, so
    /// several groups share whichever value was written last. Each group's parent must carry a
    /// Canvas.
    /// </summary>
    void UpdateCanvas(float _intensity){

        for (int i = 0; i < canvasGroups.Length; i++)
        {
            canvasGroups[i].alpha = _intensity;

            if(canvasGroups[i].alpha == 0){
                canvasGroups[i].gameObject.SetActive(false);
                canvasGroups[i].transform.parent.GetComponent<Canvas>().enabled = false;
            }else{
                canvasGroups[i].gameObject.SetActive(true);
                canvasGroups[i].transform.parent.GetComponent<Canvas>().enabled = true;
            }
        }
    }

}
