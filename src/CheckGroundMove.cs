using UnityEngine;

public class CheckGroundMove : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 0.5f, 0);
    public float distance = 1f;

    public LayerMask layerMask;

    private void Start()
    {
        // Runs once, 0.6s after Start. The default ray runs from 0.5 above the position to 0.5
        // below it.
        Invoke(nameof(GroundCheck), 0.6f);
    }

    private void GroundCheck()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + offset, Vector3.down, out hit, distance, layerMask))
        {
            // With the default offset, the object rests 0.5 above the ground hit point.
            transform.position = hit.point + offset;
        }
    }
}
