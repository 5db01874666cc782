using UnityEngine;

/// <summary>
/// Pins the local position to fixed coordinates every frame, overriding any animation or parent
/// motion.
/// </summary>
public class ModelStayY : MonoBehaviour
{
    public Vector3 coordsToStay;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = coordsToStay;
    }
}
