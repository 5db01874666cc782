using UnityEngine;

/// <summary>
/// Marker component with no behaviour.
/// </summary>
public class WallDecoPoint : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
