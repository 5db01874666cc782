/*
 * Marks a path segment of the mouse puzzle. It reports itself to the player marker while they
 * overlap and removes itself when the marker leaves.
 */
using UnityEngine;

public class DoorPuzzle_1_Path : MonoBehaviour
{
    void Start()
    {
        
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        DoorPuzzle_1_PlayerMouse playerMouse = collision.GetComponent<DoorPuzzle_1_PlayerMouse>();

        if (playerMouse != null)
        {
            // This runs on every frame of contact. AddPath ignores duplicates, so the list holds
            // each segment only once.
            playerMouse.AddPath(gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        DoorPuzzle_1_PlayerMouse playerMouse = collision.GetComponent<DoorPuzzle_1_PlayerMouse>();

        if (playerMouse != null)
        {
            playerMouse.RemovePath(gameObject);
        }
    }
}
