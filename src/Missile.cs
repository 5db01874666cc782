/*
 * Flies straight at the spot where the Player-tagged object stood at spawn, and damages it on
 * contact. It is destroyed by any trigger hit or after more than 15 seconds.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
	[HideInInspector]
	public float damage;
	[HideInInspector]
	public float speed;
	private Transform player;
	private int missileLife = 15;
	private float timer;

	private void Start()
	{
		player = GameObject
			.FindGameObjectWithTag("Player").transform;
		this.transform.LookAt(player);

		

	}

	private void Update()
	{
		this.timer += Time.deltaTime;
		if (timer > (missileLife))
		{
			Destroy(gameObject);
		}
		// Moves along its own forward axis, which LookAt sets once in Start, so it does not follow
		// the player's later movement.
		transform.Translate(Vector3.forward * Time.deltaTime * speed);
		

	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			other.SendMessage("EnemyHit", damage, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(gameObject);
	}
}
