// Stand-in for the PostProcess package's BlinkEffect: holds the blink amount, draws nothing.
using UnityEngine;

namespace PostProcess
{
    public class BlinkEffect : MonoBehaviour
    {
        public float time;
    }
}
