/*
 * Makes this object trail the mouse with unscaled easing, while staying within maxDistance of
 * originPoint.
 */
using UnityEngine;

public class UI_NoteMoveEffect : MonoBehaviour
{
    public Transform originPoint;

    public float maxDistance = 100;
    public float speed = 1;

    void Start()
    {

    }

    void Update()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 0.1f));
        
        Vector3 finalPos = mousePos - originPoint.position;
        // Caps the offset, so a 150-unit offset with maxDistance 100 is cut to 100 along the same
        // direction.
        finalPos = Vector3.ClampMagnitude(finalPos, maxDistance);
        
        transform.position = Vector3.Lerp(transform.position, originPoint.position + finalPos, speed * Time.unscaledDeltaTime);
    }
}
