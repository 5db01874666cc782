using UnityEngine;

public class SpawnTest : MonoBehaviour
{
    public GameObject enemy;
    float timee;

    // Start is called before the first frame update
    void Start()
    {
        // Stored but never read again here.
        timee = Random.Range(0.5f, 1f);
    }
}
