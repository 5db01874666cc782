/*
 * Moves a UI marker with the mouse while the puzzle is active. While it is inactive, the marker is
 * held at the centre. Toggling the puzzle also sets the player's inActivity flag.
 */
using UnityEngine;

public class DoorPuzzle_1 : MonoBehaviour
{
    public float playerSpeed = 1f;

    public Transform mouseSprite;

    public GameObject puzzleGroup;
    public Transform lookAtTarget;
    public RectTransform trans;

    public bool move;

    void Start()
    {
        
    }

    void Update()
    {
        bool activeInHierarchy = puzzleGroup.activeInHierarchy;
        if (move)
        {
            float mouseX = Input.GetAxis("Mouse X");
            float mouseY = Input.GetAxis("Mouse Y");

            // Raw mouse-axis deltas are scaled by frame time and playerSpeed, so the marker moves
            // relative to its last position.
            trans.localPosition += new Vector3(mouseX, mouseY) * Time.deltaTime * playerSpeed;
        }
        else
        {
            // The position is reset every frame while move is false, so the marker always starts
            // from the centre when the puzzle is enabled.
            trans.localPosition = new Vector3(0f,0f,0f);
        }
    }

    public void ToggleActivatePuzzle(bool _state)
    {
        move = _state;

        if (_state) PlayerMovement.instance.inActivity = true;
        else PlayerMovement.instance.inActivity = false;
    }
}
