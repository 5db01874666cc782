// Stand-in for the SpriteOutline package: regenerating the outline does nothing.
using UnityEngine;

public class SpriteOutline : MonoBehaviour
{
    public void Regenerate() { }
}
