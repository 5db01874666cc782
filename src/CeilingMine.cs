using UnityEngine;

/// <summary>
/// Both methods are empty, so this component adds no runtime behaviour.
/// </summary>
public class CeilingMine : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
