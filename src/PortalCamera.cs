/*
 * Keeps a portal's view camera in step with the player camera in LateUpdate, after the frame's
 * movement. The camera sits at the portal plus the player's offset from otherPortal, and it looks
 * along the player's forward turned about the world up axis by the angle between the two portals.
 */
using UnityEngine;

public class PortalCamera : MonoBehaviour
{
    public Transform playerCamera;
    public Transform portal;
    public Transform otherPortal;

    private void Start()
    {
        playerCamera = Camera.main.transform;
    }

    private void LateUpdate()
    {
        Vector3 playerOffestFromPortal = playerCamera.position - otherPortal.position;
        transform.position = portal.position + playerOffestFromPortal;

        // Quaternion.Angle is unsigned (0 to 180), so portals 90° apart turn the view by +90°
        // about up, whichever way they differ.
        float angularDifferenceBetweenPortalRotations = Quaternion.Angle(portal.rotation, otherPortal.rotation);

        Quaternion portalRotationalDifference = Quaternion.AngleAxis(angularDifferenceBetweenPortalRotations, Vector3.up);
        Vector3 newCameraDirection = portalRotationalDifference * playerCamera.forward;
        transform.rotation = Quaternion.LookRotation(newCameraDirection, Vector3.up);
    }
}
