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
        // A held object goes along when the player is moved (a new level, a portal).
        Vector3 newPos = Vector3.Distance(tempObject.transform.position, holdPos) > snapDistance ? holdPos : Vector3.Lerp(tempObject.transform.position, holdPos, Time.deltaTime * followSpeed);
        if (tempRb != null) tempRb.velocity = Vector3.zero;
        tempObject.transform.position = newPos;
    }

    void TryPickupObject()
    {
        Transform cam = Camera.main.transform;
        if (!Physics.Raycast(cam.position, cam.forward, out RaycastHit hit, pickupDistance, dragMask)) return;

        Interactable _interactable = hit.collider.GetComponentInParent<Interactable>();
        GameObject _go = _interactable != null ? _interactable.gameObject : hit.collider.gameObject;
        if (_go.tag != "Drag" && hit.collider.gameObject.tag != "Drag") return;

        tempObject = _go;
        holding = true;
        tempInteractable = _interactable;
        tempRb = _go.GetComponent<Rigidbody>();
        if (tempRb != null) tempRb.useGravity = false;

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
