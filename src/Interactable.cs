/*
 * Holds an object's interaction settings and UnityEvents and fires them when the player clicks,
 * looks at or hits it. The click handlers fire only while both interaction flags are set and
 * PlayerGarden reports no open menu (inMenu == -1). Looking at the object also drives the shared
 * crosshair hint through InteractManager, and an optional EnableCanvasWhenNear on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
	public string interactHint = "Search";

	public string interactHint2 = "";

	public string keyInteract = "Interact";

	public string keyInteract2 = "Interact";

	public bool autoClickerWorks = true;

	public bool autoClickerWorks2 = true;

	public bool canClickInteract = true;

	public bool canInteract = true;

	public SpriteOutline spriteOutline;

	public GameObject canvasButtonGO;
	
	public AudioSource AudioSource_CollGround;

	[HideInInspector]
	public int soundVolumeCollGround;

	[HideInInspector]
	public Rigidbody rb;

	[Space]
	public UnityEvent onInteractEvent;

	public UnityEvent onInteract2Event;

	public UnityEvent onInteractProjectileEvent;

	public UnityEvent onInteractUpEvent;

	public UnityEvent onPickupEvent;

	public UnityEvent onDropEvent;

	public UnityEvent onLookAtEvent;

	public UnityEvent onNotLookAtEvent;

    private EnableCanvasWhenNear canvasBuild;

    private void Start()
	{
		// rb is read here, so it is null before Start runs or when no Rigidbody is attached.
		rb = GetComponent<Rigidbody>();

		if (canvasButtonGO != null)
		{
			canvasButtonGO.SetActive(false);
		}

		canvasBuild = GetComponent<EnableCanvasWhenNear>();
	}

	public void Interact()
	{
		if (!canClickInteract || !canInteract || PlayerGarden.instance.inMenu != -1)
		{
			return;
		}

		if (onInteractEvent != null)
		{
			onInteractEvent.Invoke();
		}
	}

	public void Interact2()
	{
		if (!canClickInteract || !canInteract || PlayerGarden.instance.inMenu != -1)
		{
			return;
		}

		if (onInteract2Event != null)
		{
			onInteract2Event.Invoke();
		}
	}

	public void Interact_Projectile()
	{
		// Only canInteract gates projectile hits; canClickInteract and the menu state are not
		// checked here.
		if (!canInteract)
		{
			return;
		}

		onInteractProjectileEvent.Invoke();
	}

	public void InteractUp()
	{
		
		if (!canClickInteract || !canInteract || PlayerGarden.instance.inMenu != -1)
		{
			return;
		}
		
		if (onInteractUpEvent != null)
		{
			onInteractUpEvent.Invoke();
		}
	}

	public void ToggleOutline(bool _state)
	{

		if (!canInteract)
		{
			// A non-interactable object clears the hint and fires neither look event.
			InteractManager.instance.ToggleCrosshairMark(false, "");
			return;
		}
		
		// While menu 20 is open, looking at the object takes the not-looking branch, which hides
		// the hint and the canvas.
		if (_state && PlayerGarden.instance.inMenu != 20)
		{
			onLookAtEvent.Invoke();

			InteractManager.instance.ToggleCrosshairMark(true, interactHint);
			if (canvasBuild != null)
			{
                canvasBuild.ToggleCanvasState_On();
			}
        }
		else
		{
			onNotLookAtEvent.Invoke();
			InteractManager.instance.ToggleCrosshairMark(false, "");

            if (canvasBuild != null)
            {
                canvasBuild.ToggleCanvasState_Off();
            }
        }

	}

	/// <summary>
	/// Clears the crosshair hint without firing onNotLookAtEvent.
	/// </summary>
	public void ResetCrosshairHint()
	{
		InteractManager.instance.ToggleCrosshairMark(false, "");
	}
}
