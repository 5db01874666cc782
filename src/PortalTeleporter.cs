/*
 * Teleports the player between a pair of portal triggers and pushes loose dragged objects through.
 * OnTriggerEnter arms playerIsOverlapping when canTP allows it. Update teleports the player once
 * they cross behind the portal plane and disables the receiver's canTP, so the arrival doesn't
 * send them straight back; OnTriggerExit re-enables it.
 */
using UnityEngine;

public class PortalTeleporter : MonoBehaviour
{
    public Transform player;
    public PortalTeleporter reciever;
    public bool playerIsOverlapping = false;
    public GameObject backOfPortalGO;
    public Transform itemTpTrans;

    public bool canTP = true;

    // Start is called before the first frame update
    void Start()
    {
        player = PlayerMovement.instance.transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (playerIsOverlapping)
        {
            Vector3 portalToPlayer = player.position - transform.position;
            // A negative dot product with the portal's up axis means the player has passed behind
            // the portal plane.
            float dotProduct = Vector3.Dot(transform.up, portalToPlayer);

            if (dotProduct < 0f)
            {
                reciever.canTP = false;

                // The turn is 180 minus the angle between the portals, so two portals with equal
                // rotation give a 180° turn. The same yaw rotates the offset, so the player keeps
                // their position relative to the portal.
                float rotationDiff = -Quaternion.Angle(transform.rotation, reciever.transform.rotation);
                rotationDiff += 180;
                player.Rotate(Vector3.up, rotationDiff);

                Vector3 positionOffset = Quaternion.Euler(0f, rotationDiff, 0f) * portalToPlayer;
                PlayerMovement.instance.TpPlayer(reciever.transform.position + positionOffset);

                // An object the player is holding is moved to the same arrival point.
                if (MSMoveObjects.instance.tempObject != null)
                {
                    MSMoveObjects.instance.tempObject.transform.position = reciever.transform.position + positionOffset;
                }

                playerIsOverlapping = false;

            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (canTP)
            {
                playerIsOverlapping = true;
            }
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Drag")
        {
            // Drag-tagged objects that are not currently held are moved to the receiver's
            // itemTpTrans while they stay in the trigger.
            if (MSMoveObjects.instance.tempObject != other.gameObject)
            {
                other.transform.position = reciever.itemTpTrans.transform.position;
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            playerIsOverlapping = false;

            canTP = true;
        }
    }
}
