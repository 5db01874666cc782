/*
 * Plays the sound named in pointerDown when this UI element is pressed, and the sound named in
 * pointerEnter when the pointer enters it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_ButtonSFX : MonoBehaviour,IPointerDownHandler,IPointerEnterHandler {

    public string pointerDown;
    public string pointerEnter;

    public void OnPointerDown(PointerEventData eventData) {
        AudioManager2.instance.PlaySound(pointerDown);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        AudioManager2.instance.PlaySound(pointerEnter);
    }

}
