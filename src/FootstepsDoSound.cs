/*
 * Component holding a single footstep sound index for other code to read.
 */
using UnityEngine;

public class FootstepsDoSound : MonoBehaviour
{
    public int footstepsSoundsIndex;
}
