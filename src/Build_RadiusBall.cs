/*
 * A range sphere that tweens from zero to full size and plays an on sound. Once grown, it plays a
 * second sound if the player is inside. It shrinks and destroys itself after 60 seconds or when
 * DestroyBall is called.
 */
using UnityEngine;

public class Build_RadiusBall : MonoBehaviour
{
	public float time = 0.5f;
	float range;

	public LeanTweenType leanTweenType;

	public void SetupBall(float _range)
	{
		range = _range;
		transform.localScale = Vector3.zero;

		// The scale is twice the range on each axis; for example, a range of 5 gives a scale of
		// 10.
		Vector3 _finalScale = new Vector3(_range, _range, _range) * 2;

		// Canceling first stops an earlier tween on this object from fighting the new one.
		LeanTween.cancel(gameObject);

		LeanTween.scale(gameObject, _finalScale, time).setEase(leanTweenType);

		Invoke("DestroyBall", 60);

		AudioManager2.instance.PlaySound("Item_ToggleBuildRadius_On");
		Invoke("CheckIfInside", time);
	}

	void CheckIfInside()
	{
		// The check uses the stored range, not the sphere's current scale.
		if (Vector3.Distance(PlayerGarden.instance.transform.position, transform.position) < range)
		{
			AudioManager2.instance.PlaySound("Item_ToggleBuildRadius_Inside");
		}
	}

	public void DestroyBall()
	{
		LeanTween.cancel(gameObject);

		LeanTween.scale(gameObject, Vector3.zero, time).setEase(leanTweenType);

		// Destroy is delayed by the tween time so the shrink can play out.
		Destroy(gameObject, time);

		AudioManager2.instance.PlaySound("Item_ToggleBuildRadius_Off");
	}
}
