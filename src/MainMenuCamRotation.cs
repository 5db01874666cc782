/*
 * Sways the menu camera with the mouse. Each frame it eases the local X and Y angles toward the
 * rest angles plus mouse movement times amount. SetNewStartPos rebases the rest pose.
 */
using UnityEngine;

public class MainMenuCamRotation : MonoBehaviour
{
    public float lerp = 0.5f;
    public Vector2 amount;
    Vector3 startPos;

    private void Start()
    {
        startPos = transform.localEulerAngles;
    }
    public void SetNewStartPos()
    {
        startPos = transform.localEulerAngles;
    }
    // Update is called once per frame
    void Update()
    {
        float _axis = Input.GetAxis("Mouse X");
        float _axis2 = Input.GetAxis("Mouse Y");

        // Z is set to 0. lerp is a fraction applied once per frame, so the easing speed depends on
        // frame rate.
        transform.localEulerAngles = new Vector3(Mathf.LerpAngle(transform.localEulerAngles.x, startPos.x + (_axis2 * amount.y), lerp),
            Mathf.LerpAngle(transform.localEulerAngles.y, startPos.y + (_axis * amount.x), lerp));
    }
}
