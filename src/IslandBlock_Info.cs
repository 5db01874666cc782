/*
 * Per-block flags, both defaulting to true: base block and rotation allowed.
 */
using UnityEngine;

public class IslandBlock_Info : MonoBehaviour
{
    public bool baseBlock = true;
    public bool canBeRotated = true;
}
