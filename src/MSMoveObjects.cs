using UnityEngine;

// Picks up objects tagged "Drag" with the Interact key and carries them in front of the camera.
public class MSMoveObjects : MonoBehaviour
{
    public static MSMoveObjects instance;

    public GameObject tempObject;
    public GameObject placeBubble;

    public float pickupDistance = 3f;
    public float holdDistance = 1.5f;
    public float followSpeed = 12f;
    public float snapDistance = 4f;
    public LayerMask dragMask = ~0;

    Rigidbody tempRb;
    Interactable tempInteractable;
    bool holding;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (placeBubble != null) placeBubble.SetActive(false);
    }

    void Update()
    {
        // Held objects can be destroyed by others (keys used on the exit, consumables spent).
        if (holding && tempObject == null) ClearHeld();

        if (CharacterInput.instance.GetKeyState_Down("Interact"))
        {
            if (tempObject != null) DropObject();
            else TryPickupObject();
        }

        if (tempObject == null) return;

        Transform cam = Camera.main.transform;
        Vector3 holdPos = cam.position + cam.forward * holdDistance;
        // A held object goes along when the player is moved (a new level, a portal) and comes back when a wall stands between it and the view
        // (a level's walls are built after the player is moved there): it starts again from the view, on the player's side of any wall.
        bool snap = Vector3.Distance(tempObject.transform.position, holdPos) > snapDistance
            || (tempRb != null && Physics.Linecast(cam.position, tempObject.transform.position, out RaycastHit wall, ~0, QueryTriggerInteraction.Ignore) && wall.rigidbody == null);
        // Near, a body is pulled toward the hold point, so that walls and the ceiling stop it.
        if (tempRb != null && !snap) { tempRb.velocity = (holdPos - tempObject.transform.position) * followSpeed; return; }
        Vector3 newPos = snap ? cam.position : Vector3.Lerp(tempObject.transform.position, holdPos, Time.deltaTime * followSpeed);
        if (tempRb != null) tempRb.velocity = Vector3.zero;
        tempObject.transform.position = newPos;
    }

    void TryPickupObject()
    {
        Transform cam = Camera.main.transform;
        if (!Physics.Raycast(cam.position, cam.forward, out RaycastHit hit, pickupDistance, dragMask, QueryTriggerInteraction.Ignore)) return;

        Interactable _interactable = hit.collider.GetComponentInParent<Interactable>();
        GameObject _go = _interactable != null ? _interactable.gameObject : hit.collider.gameObject;
        if (_go.tag != "Drag" && hit.collider.gameObject.tag != "Drag") return;

        tempObject = _go;
        holding = true;
        tempInteractable = _interactable;
        tempRb = _go.GetComponent<Rigidbody>();
        if (tempRb != null) tempRb.useGravity = false;
        // What the player carries doesn't block the player, held against a wall beside them or dropped at their feet.
        Physics.IgnoreCollision(hit.collider, cam.GetComponentInParent<CharacterController>());

        if (tempInteractable != null) tempInteractable.onPickupEvent.Invoke();
    }

    public void DropObject()
    {
        if (tempObject != null)
        {
            if (tempRb != null) tempRb.useGravity = true;
            if (tempInteractable != null) tempInteractable.onDropEvent.Invoke();
        }
        ClearHeld();
    }

    void ClearHeld()
    {
        tempObject = null;
        holding = false;
        tempRb = null;
        tempInteractable = null;
        if (placeBubble != null) placeBubble.SetActive(false);
    }
}
