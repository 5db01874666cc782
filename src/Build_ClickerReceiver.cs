/*
 * Marks an object a clicker may target, and what clicking it does.
 */
using UnityEngine;
using UnityEngine.Events;

public class Build_ClickerReceiver : MonoBehaviour
{
    [HideInInspector]
    public Build_Clicker currClicker;
    public bool canClick;
    public Vector3 offset;
    public UnityEvent onClickEvent;
}
