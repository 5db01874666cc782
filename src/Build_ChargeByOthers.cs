/*
 * Energy builds set canCharge true below full energy and false when full.
 */
using UnityEngine;
using UnityEngine.Events;

public class Build_ChargeByOthers : MonoBehaviour
{
    public bool canCharge;
    public UnityEvent onChargeEvent;
    public UnityEvent onFullChargeEvent;
}
