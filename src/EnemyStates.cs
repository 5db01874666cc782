/*
 * Holds an enemy's NavMeshAgent, falling back to the one on the same GameObject when none is
 * assigned.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyStates : MonoBehaviour
{
    public NavMeshAgent navMeshAgent;

    void Awake()
    {
        if (navMeshAgent == null) navMeshAgent = GetComponent<NavMeshAgent>();
    }
}
