/*
 * Turns the tile about Z by 0, 90, 180 or 270 degrees at start.
 */
using UnityEngine;

public class RotateTileStart : MonoBehaviour
{
    void Start()
    {

        transform.Rotate(new Vector3(0,0,90*Random.Range(0,4)));

    }
}
