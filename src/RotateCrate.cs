/*
 * Gives the object a random turn about Y drawn from the rotateCoords range, 0.1 seconds after
 * Start.
 */
using UnityEngine;

public class RotateCrate : MonoBehaviour
{
   
    [MinMaxSlider(0, 360)] public Vector2 rotateCoords;

    void Start()
    {

        Invoke("Rot",0.1f);



    }

    void Rot()
    {
        transform.Rotate(new Vector3(0, transform.rotation.y + Random.Range(rotateCoords.x, rotateCoords.y), 0));

    }
}
