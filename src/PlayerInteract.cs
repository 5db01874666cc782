/*
 * Sits on the player camera and, each frame, eases the field of view toward a zoom target. Unless
 * the inventory is open, it then casts two forward rays. One, on the interactable layer, outlines
 * and presses an Interactable. The other, on the puzzle layer, presses a RelicPerk. Flags record
 * whether the interact key went down on the current target, so a release can be sent when the view
 * leaves it. Other scripts reach the script through the static instance to set zoom, crosshair
 * fill and hint text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayerInteract : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static PlayerInteract instance;

    public float distanceToSee;
    public LayerMask interactableLayer;
    public LayerMask interactablePuzzleLayer;
    RaycastHit whatIHit;
    public Interactable interactable;
    bool wasPressingInteract;

    bool wasPressingInteractPuzzle;
    RaycastHit whatIHitPuzzle;
    public RelicPerk interactablePuzzle;


    // FOV STUFF
    Camera cameraMain;
    /// <summary>
    /// Multiplier on generalFOV, set only through SetCameraZoom; a value of 0.5 with the default 80
    /// gives a 40 degree target.
    /// </summary>
    float targetZoomMult;
    float zoomChangeSpeed;

    public float generalFOV = 80;

    public Image crosshairFG;
    public TextMeshProUGUI hintText;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        cameraMain = GetComponent<Camera>();
    }

    void Update()
    {
        Debug.DrawRay(transform.position, transform.forward * distanceToSee);

        // Zoom Camera
        if (cameraMain.fieldOfView != (generalFOV * targetZoomMult))
        {
            // Lerp closes a fraction deltaTime*speed of the gap each frame; with FOV 80, target
            // 40, speed 1 and a 0.02 s frame, it moves 2% of 40, to 79.2, so the approach slows
            // near the target.
            cameraMain.fieldOfView = Mathf.Lerp(cameraMain.fieldOfView, generalFOV * targetZoomMult, Time.deltaTime * zoomChangeSpeed);
        }


        // Returning here skips both raycasts, so while the inventory is open the current outline
        // and held-key flags stay as they were.
        if (UI_GameState.instance.gameState == UI_GameState.GameState.Inventory)
            return;


        if (Physics.Raycast(transform.position, transform.forward, out whatIHit, distanceToSee, interactableLayer))
        {
            // Only when the looked-at collider's Interactable changes is the old outline turned
            // off and the new one turned on, so the outline is not toggled every frame.
            if (interactable != whatIHit.collider.GetComponent<Interactable>())
            {
                if(interactable != null)
                    interactable.ToggleOutline(false);
                interactable = whatIHit.collider.GetComponent<Interactable>();
                interactable.ToggleOutline(true);
            }    

            // Down and up are sent on the frames the key changes, and the flag remembers a press
            // for the release path below.
            if(interactable != null)
            {
                if (CharacterInput.instance.GetKeyState_Down("Interact"))
                {
                    wasPressingInteract = true;
                    interactable.Interact();
                }
                else if(CharacterInput.instance.GetKeyState_Up("Interact"))
                {
                    wasPressingInteract = false;
                    interactable.InteractUp();
                }
            }
        }
        else
        {
            if(interactable != null)
            {
                // If the key went down on this target and the ray moved off it, InteractUp is sent
                // so the target is not left in a pressed state.
                if (wasPressingInteract)
                    interactable.InteractUp();

                interactable.ToggleOutline(false);
                interactable = null;
            }
        }

        // For Relics

        if (Physics.Raycast(transform.position, transform.forward, out whatIHitPuzzle, distanceToSee, interactablePuzzleLayer))
        {
            // Same target tracking as above, but relics get no outline.
            if (interactablePuzzle != whatIHitPuzzle.collider.GetComponent<RelicPerk>())
            {
                interactablePuzzle = whatIHitPuzzle.collider.GetComponent<RelicPerk>();
            }

            if (interactablePuzzle != null)
            {
                if (CharacterInput.instance.GetKeyState_Down("Interact"))
                {
                    wasPressingInteractPuzzle = true;
                    interactablePuzzle.Interact();
                }
                else if (CharacterInput.instance.GetKeyState_Up("Interact"))
                {
                    wasPressingInteractPuzzle = false;
                    interactablePuzzle.InteractUp();
                }
            }
        }
        else
        {
            if (interactablePuzzle != null)
            {
                // Sends the release when the view leaves a relic while the key is down, matching
                // the interactable path.
                if (wasPressingInteractPuzzle)
                    interactablePuzzle.InteractUp();
                interactablePuzzle = null;
            }
        }
    }

    /// <summary>
    /// The speed scales the lerp rate in Update; the default of 1 closes roughly the whole gap over
    /// about a second of frames.
    /// </summary>
    public void SetCameraZoom(float _zoomMultTarget, float _speed = 1f)
    {
        targetZoomMult = _zoomMultTarget;
        zoomChangeSpeed = _speed;
    }

    // CHROSSHAIR STUFF------------------------------------------------------------------------------

    public void SetCrosshairFill(float _fillAmount)
    {
        crosshairFG.fillAmount = _fillAmount;
    }

    public void SetCrosshairHint(string _hint)
    {
        hintText.text = _hint;
    }
}
