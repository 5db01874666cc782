// Stand-in for Xamin's CircleSelector radial menu: a component with no behaviour (src only holds a reference).
using UnityEngine;

namespace Xamin
{
    public class CircleSelector : MonoBehaviour { }
}
