/*
 * Detects 2D trigger contact from an object carrying DoorPuzzle_1_PlayerMouse, matched by
 * component lookup.
 */
using UnityEngine;

public class DoorPuzzle_1_Goal : MonoBehaviour
{
    void Start()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        DoorPuzzle_1_PlayerMouse playerMouse = collision.GetComponent<DoorPuzzle_1_PlayerMouse>();

        if (playerMouse != null)
        {

        }
    }
}
