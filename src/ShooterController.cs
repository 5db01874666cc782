using UnityEngine;

public class ShooterController : MonoBehaviour
{
	public GameObject projectile; // The bullet prefab
	/// <summary>
	/// Used as a per-second Lerp fraction. At 60 fps each frame closes 15/60 of the remaining
	/// angle, and frames longer than 1/15 s snap fully.
	/// </summary>
	public float rotationSpeed = 15f; // Speed at which the cannon will pivot towards the mouse
	private Vector3 mouseWorldPosition; // Position in the world where the player points with the mouse

    void Start()
    {
        
    }

	// Update is called once per frame
	void Update()
	{
		// Check for mouse click to fire a projectile
		if (Input.GetMouseButtonDown(0)) // 0 is the left mouse button
		{
			// Instantiate the projectile at the cannon's position and rotation
			Instantiate(projectile, gameObject.transform.position, gameObject.transform.rotation);
		}

		// Get the mouse position in the world
		RaycastHit hit;
		// Needs a camera tagged MainCamera.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		// When nothing is hit, the last aimed point is kept. It starts at the world origin.
		if (Physics.Raycast(ray, out hit))
		{
			mouseWorldPosition = hit.point;
		}

		// Calculate the direction from the cannon to the mouse position
		Quaternion rotation = Quaternion.LookRotation(mouseWorldPosition - transform.position);

		// Smoothly rotate the cannon to face the mouse position
		transform.rotation = Quaternion.Lerp(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
	}
}
