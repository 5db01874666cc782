/*
 * Keeps this object under the mouse cursor by placing it, each frame, at the matching world point
 * 0.1 units in front of the main camera.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;

public class FollowMouse : MonoBehaviour
{
    public Transform obj;
    public Vector2 objPos;
    public Vector2 mousePos;


    void Start()
    {

    }

    float mousePosY, mousePosX;



    void Update()
    {
        Vector3 _mousePos = Input.mousePosition;
        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(_mousePos.x, _mousePos.y, 0.1f));

    }
}
