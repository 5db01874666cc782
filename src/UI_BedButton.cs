/*
 * Scales a button toward a target size that pointer events set. Hovering grows it to 1.15 and
 * plays a sound, pressing shrinks it to 0.9, releasing while still hovered bumps it to 1.02 and
 * fires onClickEvent, and leaving restores 1. Update eases the scale every frame using unscaled
 * time, so it animates even when the time scale is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using UnityEngine.Events;
using DesignerTools;
using DG.Tweening;
using Steamworks;
using PolyLabs;

public class UI_BedButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public UnityEvent onClickEvent;

    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    public enum State { Normal, Preview}
    public Vector3 tooltipSize;
    public State slotState;

    private void Awake()
    {
      
    }

    private void Update() 
    {
        // With animationSpeed 30 at 60 fps the factor is about 0.5, so each frame closes half the
        // remaining gap; Lerp clamps factors above 1.
        cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, tooltipSize, Time.unscaledDeltaTime * animationSpeed);
        
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        tooltipSize = new Vector3(.9f, .9f, 1);

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(slotState == State.Preview)
        {
            tooltipSize = new Vector3(1.02f, 1.02f, 1);
            onClickEvent.Invoke();
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        slotState = State.Preview;
       
        tooltipSize = new Vector3(1.15f, 1.15f, 1);

        AudioManager2.instance.PlaySound("Inv_PreviewItem");
    }



    public void OnPointerExit(PointerEventData eventData)
    {
        slotState = State.Normal;
        
        tooltipSize = new Vector3(1, 1, 1);

    }

    public float animationSpeed = 30f;



}
