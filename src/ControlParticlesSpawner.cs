using UnityEngine;

public class ControlParticlesSpawner : MonoBehaviour
{
	public ParticleSystem cps;
   public string bulletTag = "SineBullet"; // Set this to the tag your sine wave bullets have

   void OnCollisionEnter(Collision collision)
   {
       // Destroy waits until the end of the frame, so the bullet's position can still be read. One
       // shared particle system serves every hit.
       if (collision.gameObject.CompareTag(bulletTag))
       {
           // Destroy the bullet on contact
           Destroy(collision.gameObject);

           // Move the control particle system to the collision site
           cps.transform.position = collision.transform.position;

           // Play the particle effect
           cps.Emit(1);
       }
   }
}
