/*
 * A one-use ring that launches the touching player upward. It ends any dash, sets vertical
 * movement to force, jumps, restores the dash and destroys itself. It also asks PlayerGarden for
 * another ring after a delay, and from the tenth ring touched on, an achievement unlock is
 * requested.
 */
using UnityEngine;
using TelviVel.FirstPersonController;


public class RingInSky : MonoBehaviour
{
    public float force = 5f;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            FirstPersonController _Player = other.GetComponent<FirstPersonController>();
            if (_Player.isDashing)
            {_Player.CancelDash();}
            _Player.movement.y = force;
            _Player.TryToJump();
            AudioManager2.instance.PlaySound("JumpPadTouch");
            Destroy(gameObject);

            PlayerGarden.instance.SpawnRingWithDelay();
            _Player.canDash = true;

            _Player.ACH_RingsTouched++;
            if(_Player.ACH_RingsTouched >= 10){
            SteamIntegration.instance.UnlockAchievement("Rings", 86);}
        }
    }
}
