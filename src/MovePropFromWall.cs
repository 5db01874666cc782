/*
 * 0.65 s after Start, checks each wall detector point for overlap with layerMask within radius. If
 * any point overlaps, the prop is destroyed.
 */
using UnityEngine;

public class MovePropFromWall : MonoBehaviour
{
    public Transform[] wallDetectorList;
    public LayerMask layerMask;
    public float radius = .1f;
    // Start is called before the first frame update
    void Start()
    {
        Invoke("Rot", .65f);

    }


    void Rot()
    {
        for (int i = 0; i < wallDetectorList.Length; i++)
        {
            if (Physics.OverlapSphere(wallDetectorList[i].position, radius, layerMask).Length >= 1)
            {
                Debug.DrawRay(wallDetectorList[i].position, Vector2.up * 10, Color.blue, 15f);

                // Destroy takes effect at the end of the frame, so the loop still checks the
                // remaining detectors and may call it again.
                Destroy(gameObject);
            }
            
        }
    }
}
