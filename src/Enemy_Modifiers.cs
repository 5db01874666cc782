/*
 * Holds only inspector data for the salt, oil, dust and detector reactions: a rigidbody, speeds,
 * prefabs, offsets and two events; nothing in this class reads the fields or invokes the events.
 */
using UnityEngine;
using MyPooler;
using UnityEngine.Events;
using UnityEngine.AI;

public class Enemy_Modifiers : MonoBehaviour
{
    [Header("REFERENCES")]
    public Rigidbody rb;

    [Header("PROPERTIES - Salt")]
    public int salt_Speed = 1;
    public UnityEvent onTouchSaltEvent;


    [Header("PROPERTIES - Oil")]
    public GameObject oilEffectPrefab;
    public Vector3 oilSpawnOffset;


    [Header("PROPERTIES - Wight Dust")]
    public GameObject wightDustVisionGO;


    [Header("PROPERTIES - Detector")]
    public UnityEvent onTouchDetectorEvent;
}
