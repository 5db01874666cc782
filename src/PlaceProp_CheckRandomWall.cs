/*
 * Snaps a prop onto a nearby wall shortly after it spawns, or removes it. Setup runs 0.2 s after
 * Start and casts up to tries random horizontal rays against the Solid layer, out to
 * lenghtToSearch. The prop moves to the first hit plus offset, rotated by the turn that takes its
 * current right axis onto the wall normal. With no hit, the object is destroyed.
 */
using UnityEngine;

public class PlaceProp_CheckRandomWall : MonoBehaviour
{
    public float lenghtToSearch = 50;
    public int tries = 1;

    public Vector3 offset;

    private void Start()
    {
        Invoke("Setup", 0.2f);
    }

    void Setup()
    {
        for (int i = 0; i < tries; i++)
        {
            var dirRandom = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized;

            RaycastHit hit;
            if (Physics.Raycast(new Ray(transform.position, dirRandom), out hit, lenghtToSearch, LayerMask.GetMask("Solid")))
            {
                Quaternion rotation = Quaternion.FromToRotation(transform.right, hit.normal);
                transform.rotation = rotation;

                transform.position = hit.point + offset;
                return;
            }
        }

        //If jumps here then its not near any wall, just remove it
        Destroy(gameObject);
    }
}
