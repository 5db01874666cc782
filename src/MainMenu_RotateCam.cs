/*
 * Turns the object 180 degrees about its local Z axis once, at Start.
 */
using UnityEngine;

public class MainMenu_RotateCam : MonoBehaviour
{

    void Start()
    {
        transform.Rotate(new Vector3(0, 0, 180));
    }
}
