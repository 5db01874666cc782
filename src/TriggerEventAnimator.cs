/*
 * Lets an animation event or other caller fire the listeners assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEventAnimator : MonoBehaviour
{
	public UnityEvent onTriggerEvent;

	public void TriggerEvent()
	{
		onTriggerEvent.Invoke();
	}
}
