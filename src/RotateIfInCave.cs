/*
 * While the player is in a cave, turns the object each frame to share the camera's yaw.
 */
using UnityEngine;

public class RotateIfInCave : MonoBehaviour
{
    Camera cam;

    void Start()
    {
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (CaveManager.instance.inCave)
        {

            transform.rotation = cam.transform.rotation;
            // Keeps only the Y angle so the object stays upright.
            transform.rotation = Quaternion.Euler(0,transform.rotation.eulerAngles.y,0);

           

        }


        
    }
}
