// Stand-in for VLB's VolumetricLightBeam: holds its settings, draws nothing.
using UnityEngine;

namespace VLB
{
    public class VolumetricLightBeam : MonoBehaviour
    {
        public float fallOffEnd = 3f;
    }
}
