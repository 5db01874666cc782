/*
 * Plays the charge particles and sound for a long-jump build. jumpMult isn't read here.
 */
using UnityEngine;

public class Build_LongJump : MonoBehaviour
{
    public ParticleSystem chargeJumpParticles;

    public float jumpMult = 1.5f;

    public void ChargeJump()
    {
        chargeJumpParticles.Play();
        AudioManager2.instance.PlaySound("Build_LongJump_On");
    }
}
