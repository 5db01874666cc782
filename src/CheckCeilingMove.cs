using UnityEngine;

public class CheckCeilingMove : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 0.5f, 0);
    public float distance = 1f;

    public LayerMask layerMask;

    private void Start()
    {
        // Runs once, 0.6s after Start. If nothing is hit within distance, the position stays
        // unchanged.
        Invoke(nameof(GroundCheck), 0.6f);
    }

    private void GroundCheck()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + offset, Vector3.up, out hit, distance, layerMask))
        {
            // The result is the hit point plus offset, so the same offset moves both the ray start
            // and the final position.
            transform.position = hit.point + offset;
        }
    }
}
