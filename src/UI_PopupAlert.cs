/*
 * Shows panelGO while the pointer is over this UI element and hides it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_PopupAlert : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject panelGO;

    public void OnPointerEnter(PointerEventData eventData)
    {
        panelGO.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        panelGO.SetActive(false);
    }
}
