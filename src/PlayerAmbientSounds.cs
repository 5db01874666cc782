/*
 * Component whose Start and Update bodies are empty, so it adds no behavior.
 */
using UnityEngine;

public class PlayerAmbientSounds : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
