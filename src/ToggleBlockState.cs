using System;
using UnityEngine;

/// <summary>
/// Cycles through blockStates on each Toggle and eases the block toward the new state's position
/// and rotation.
/// </summary>
public class ToggleBlockState : MonoBehaviour
{
    public int state;

    [Serializable]
    public class BlockState
    {
        public bool canMove;
        /// <summary>
        /// finalPos is in world space, while finalRot is local Euler angles.
        /// </summary>
        public Vector3 finalPos;
        public float speedMove = 10;

        public bool canRot;
        public Vector3 finalRot;
        public float speedRot = 10;

        public AudioSource SFX_finishMove;
    }
    public BlockState[] blockStates;

    bool moveBlock;
    bool rotateBlock;

    void Start()
    {

    }

    void Update()
    {
        if (moveBlock)
        {
            // A Lerp with a frame-time factor covers a share of the remaining gap each frame, so
            // it slows down near the target.
            Vector3 lastPos = transform.position;
            transform.position = Vector3.Lerp(transform.position, blockStates[state].finalPos, Time.deltaTime * blockStates[state].speedMove);

            // Unity's Vector3 == compares approximately, which lets the eased approach end.
            // Far from the origin the Lerp can stop short of the target, so a frame without progress also ends it.
            if (transform.position == blockStates[state].finalPos || (Time.deltaTime > 0f && transform.position.Equals(lastPos)))
            {
                transform.position = blockStates[state].finalPos;
                moveBlock = false;

                if (blockStates[state].SFX_finishMove != null)
                {
                    blockStates[state].SFX_finishMove.Play();
                }
            }
        }

        if (rotateBlock)
        {
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(blockStates[state].finalRot), Time.deltaTime * blockStates[state].speedRot);

            // Angle ignores the sign, so the negated quaternion the Lerp can end on also counts.
            // A state with both move and rotate plays the finish sound twice.
            if (Quaternion.Angle(transform.localRotation, Quaternion.Euler(blockStates[state].finalRot)) == 0f)
            {
                rotateBlock = false;

                if (blockStates[state].SFX_finishMove != null)
                {
                    blockStates[state].SFX_finishMove.Play();
                }
            }
        }
    }

    public void Toggle()
    {
        // Wraps after the last state. With 3 states the order is 0, 1, 2, 0.
        state += 1;
        if (state >= blockStates.Length)
        {
            state = 0;
        }

        // Set if is this block is move or stay
        moveBlock = blockStates[state].canMove;
        rotateBlock = blockStates[state].canRot;
    }

    public void ResetState()
    {
        // Goes back to state 0 by easing there, not by snapping.
        state = 0;

        // Set if is this block is move or stay
        moveBlock = blockStates[state].canMove;
        rotateBlock = blockStates[state].canRot;
    }
}
