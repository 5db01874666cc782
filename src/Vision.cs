/*
 * Each frame, points this object at its parent enemy's NavMeshAgent destination while that agent
 * is enabled, and otherwise keeps its last facing.
 */
using UnityEngine;

public class Vision : MonoBehaviour
{
	private Vector3 destination;

	private void Update()
	{
		if (transform.parent.GetComponent<EnemyStates>().navMeshAgent.enabled)
		{
			destination = transform.parent
				.GetComponent<EnemyStates>().navMeshAgent.destination;
			transform.LookAt(destination);
		}
			
	}
}
