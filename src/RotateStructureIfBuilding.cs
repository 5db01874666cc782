/*
 * Holds rotation amounts and a target rotation; no behaviour of its own.
 */
using UnityEngine;

public class RotateStructureIfBuilding : MonoBehaviour
{
    public Vector3 rotateQuantity;
    public Vector3 _rotateQuantity;
    public Quaternion finalRot;
}
