using UnityEngine;

public class BalloonAI : MonoBehaviour
{

    public float speed = 1;
    [HideInInspector]
    public Transform coreParent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        // Moves straight toward the core at a constant speed per second.
        Vector3 dir = (coreParent.position - transform.position).normalized;

        transform.position += dir * speed * Time.deltaTime;

    }
}
