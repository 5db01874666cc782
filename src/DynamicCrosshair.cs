/*
 * Holds a static spread value that movement code writes, fixed spread levels for jumping, walking
 * and running, and slots for the crosshair and its parts.
 */
using System;
using UnityEngine;

public class DynamicCrosshair : MonoBehaviour
{
    /// <summary>
    /// Static, so one value is shared by all instances; PlayerMovement writes 10 or 25 here
    /// directly.
    /// </summary>
    public static float spread;
    public const int JUMP_SPREAD = 50;
    public const int WALK_SPREAD = 10;
    public const int RUN_SPREAD = 25;


    [Tooltip("Center Object of Crosshair")]
    public GameObject crosshair;

    private GameObject topPart;
    private GameObject bottomPart;
    private GameObject leftPart;
    private GameObject rightPart;
    private float initialPosition;

    void Start()
    {

    }

    void Update()
    {
    }
}
