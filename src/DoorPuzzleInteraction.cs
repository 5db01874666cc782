/*
 * Passes a press and a release to two inspector-set UnityEvents. While canInteract is false, both
 * calls do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoorPuzzleInteraction : MonoBehaviour
{
    public bool canInteract = true;

    public UnityEvent onInteractEvent;
    public UnityEvent onInteractUpEvent;

    void Start()
    {
        
    }

    public void Interact()
    {
        if (!canInteract) return;

        if (onInteractEvent != null) onInteractEvent.Invoke();
    }
    /// <summary>
    /// The release has its own event, so listeners can react to holding an input separately from
    /// letting it go.
    /// </summary>
    public void InteractUp()
    {
        if (!canInteract) return;

        if (onInteractUpEvent != null) onInteractUpEvent.Invoke();
    }

}
