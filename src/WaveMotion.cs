/*
 * Moves each listed transform up and down on a sine wave each frame, leaving x and z untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveMotion : MonoBehaviour
{
	public float waveSpeed = 1f;

	public float waveHeight = 1f;

	public float waveFrequency = 1f;

	public float fofff = 0.5f;

	public List<Transform> objectsToWave;

	private void Update()
	{
		foreach (Transform item in objectsToWave)
		{
			Vector3 position = item.position;
			position.y = CalculateWaveHeight(Time.time, item.position.x);
			item.position = position;
		}
	}

	/// <summary>
	/// Objects at different x positions get different phases of the wave. With the defaults, y
	/// swings between -0.5 and 1.5, because waveHeight sets the amplitude and fofff shifts the
	/// center.
	/// </summary>
	private float CalculateWaveHeight(float time, float xPosition)
	{
		return Mathf.Sin((time * waveFrequency + xPosition) * waveSpeed) * waveHeight + fofff;
	}
}
