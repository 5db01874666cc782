/*
 * Plays a footstep sound that matches the ground under the player. DoFootstepSound casts down from
 * one unit above the controller and keeps the nearest solid hit that is not part of the player. It
 * reads that collider's FootstepsDoSound index to pick a clip set, and PlayClip plays one clip
 * from it at a random pitch. Awake publishes the static instance and, when they are unset, finds
 * the controller among the parents and the audio source on this object.
 */
using UnityEngine;

namespace TelviVel.FirstPersonController
{
    public class FirstPersonControllerAudio : MonoBehaviour
    {
        public static FirstPersonControllerAudio instance;

        public FirstPersonController controller;
        public AudioSource audioSource;

        [System.Serializable]
        public class FootstepSounds
        {
            public AudioClip[] clips;
        }
        // Picked by the FootstepsDoSound index of the ground below; 0 when the ground has none.
        public FootstepSounds[] footstepSounds;
        public float footstepVolume = 0.5f;
        public Vector2 pitchRange = new Vector2(0.9f, 1.1f);
        /// <summary>
        /// Rays start one unit above the controller's position, so 2.5 reaches 1.5 below the feet.
        /// </summary>
        public float groundCheckDistance = 2.5f;

        private void Awake()
        {
            instance = this;

            if (controller == null) controller = GetComponentInParent<FirstPersonController>();
            if (audioSource == null) audioSource = GetComponent<AudioSource>();
        }

        public void DoFootstepSound()
        {
            if (audioSource == null || footstepSounds == null || footstepSounds.Length == 0) return;

            int index = 0;
            Transform self = controller != null ? controller.transform : transform;
            float nearest = float.MaxValue;
            // The nearest ground below the feet that is not part of the player itself.
            foreach (RaycastHit hit in Physics.RaycastAll(self.position + Vector3.up, Vector3.down, groundCheckDistance))
            {
                // RaycastAll returns hits in no set order, so the nearest is tracked by hand; a
                // farther hit never overwrites a nearer one.
                if (hit.collider.isTrigger || hit.collider.transform.IsChildOf(self) || hit.distance >= nearest) continue;
                nearest = hit.distance;
                FootstepsDoSound surface = hit.collider.GetComponentInParent<FootstepsDoSound>();
                index = surface != null ? surface.footstepsSoundsIndex : 0;
            }
            // An index of -1, or one past the last set, falls back to set 0.
            if (index < 0 || index >= footstepSounds.Length) index = 0;

            AudioClip[] clips = footstepSounds[index].clips;
            if (clips == null || clips.Length == 0) return;

            // The integer Random.Range excludes its upper bound, so three clips give picks 0, 1 or
            // 2.
            PlayClip(clips[Random.Range(0, clips.Length)]);
        }

        private void PlayClip(AudioClip _clip)
        {
            if (audioSource == null || _clip == null) return;
            // The float Random.Range includes both ends, so the default range gives any pitch from
            // 0.9 to 1.1.
            audioSource.pitch = Random.Range(pitchRange.x, pitchRange.y);
            audioSource.PlayOneShot(_clip, footstepVolume);
        }
    }
}
