/*
 * Component with empty Start and Update, so it adds no behaviour.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Build_ElectrifierCoal : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
