/*
 * Moves a foot-style IK target: each frame the body target follows a raycast hit, and the world
 * target jumps to it, with a footstep sound, only once the gap reaches one unit.
 */
using UnityEngine;

public class Enemy_BodyIK : MonoBehaviour
{
    public Transform wolrdTargetPoint;
    public Transform bodyTargetPoint;

    [Space]
    public Transform parentTrans;

    public AudioSource footstep;


    void Start()
    {
        
    }


    void Update()
    {
        Debug.DrawRay(parentTrans.position, parentTrans.up * 5);
        RaycastHit hit;
        // Casts up to 5 units along parentTrans.up against the Solid layer; without a hit the body
        // target keeps its last position.
        if (Physics.Raycast(parentTrans.position, parentTrans.up, out hit, 5, LayerMask.GetMask("Solid")))
        {
            bodyTargetPoint.position = hit.point;
        }


        // The 1-unit gap is the stride: the target stays planted until it drifts that far, then
        // snaps over.
        if (Vector3.Distance(wolrdTargetPoint.position, bodyTargetPoint.position) >= 1)
        {
            wolrdTargetPoint.position = bodyTargetPoint.position;

            footstep.Play();
        }
    }
}
