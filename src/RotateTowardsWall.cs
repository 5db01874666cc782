/*
 * After a 0.6 second delay, turns the object in 90 degree steps until something in layerMask lies
 * within 0.8 units behind it, then shifts it toward that wall by offsetToMoveToWall. If none of
 * the four headings finds a wall, it ends facing its starting way, unmoved.
 */
using UnityEngine;

public class RotateTowardsWall : MonoBehaviour
{
    public float offsetToMoveToWall;
    
    public LayerMask layerMask;

    public Vector3 offset = new Vector3(0,0.5f,0);

    // Start is called before the first frame update
    void Start()
    {

        Invoke("Rot",0.6f);



    }


    void Rot()
    {


        for (int i = 0; i < 4; i++)
        {

            // Red rays mark every probe and green ones a hit, both kept for 15 seconds in the
            // editor.
            Debug.DrawRay(transform.position + offset, -transform.forward * 0.8f , Color.red, 15);

            if (Physics.Raycast(transform.position + offset, -transform.forward, 0.8f, layerMask))
            {

                Debug.DrawRay(transform.position + offset, -transform.forward * 0.8f, Color.green, 15);


                // The yaw is snapped to the nearest quarter so small read-back drift still matches a case.
                float yaw = Mathf.Repeat(Mathf.Round(transform.eulerAngles.y / 90f) * 90f, 360f);
                // At yaw 0 the backward ray points along -Z, so the object moves
                // -offsetToMoveToWall on Z; each case moves the way the ray points.
                if (yaw == 0)
                {
                    transform.localPosition += new Vector3(0, 0, -offsetToMoveToWall);

                    break;
                }
                else if (yaw == 90)
                {
                    transform.localPosition += new Vector3(-offsetToMoveToWall, 0, 0);

                    break;
                }
                else if (yaw == 180)
                {
                    transform.localPosition += new Vector3(0, 0, offsetToMoveToWall);

                    break;
                }
                else if (yaw == 270)
                {
                    transform.localPosition += new Vector3(offsetToMoveToWall, 0, 0);

                    break;
                }

                break;

            }
            else
            {

                // No wall behind, so turn a quarter and probe again; four misses add up to a full
                // 360 degrees.
                transform.Rotate(new Vector3 (0,90,0));

            }
     

        }



    }
}
