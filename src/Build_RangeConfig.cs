/*
 * Keeps at most one radius ball as a child at this object's origin and turns it on, off, or
 * toggles it.
 */
using UnityEngine;

public class Build_RangeConfig : MonoBehaviour
{
	public Build_RadiusBall radiusBallPrefab;
	/// <summary>
	/// Unity's overloaded == treats a destroyed ball as null, so once the ball is gone the next
	/// call creates a new one.
	/// </summary>
	[HideInInspector] public Build_RadiusBall radiusBall;

	public float radius;

	public void ToggleRadius()
	{
		if (radiusBall == null)
		{
			radiusBall = Instantiate(radiusBallPrefab, transform);
			radiusBall.transform.localPosition = Vector3.zero;
			radiusBall.SetupBall(radius);
		}
		else
		{
			radiusBall.DestroyBall();
		}
	}

	/// <summary>
	/// Does nothing if a ball already exists.
	/// </summary>
	public void ToggleRadius_On()
	{
		if (radiusBall == null)
		{
			radiusBall = Instantiate(radiusBallPrefab, transform);
			radiusBall.transform.localPosition = Vector3.zero;
			radiusBall.SetupBall(radius);
		}
	}

	/// <summary>
	/// Does nothing if no ball exists.
	/// </summary>
	public void ToggleRadius_Off()
	{
		if (radiusBall != null)
		{
			radiusBall.DestroyBall();
		}
	}
}
