/*
 * Five times a second, switches on light colliders found within range and tracks them. It then
 * drops destroyed entries, sorts the rest by distance and switches off and forgets those now
 * beyond range.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerNearLights : MonoBehaviour
{
    public LayerMask lightMask;
    public float range = 25;
    public int maxTotalLights = 5;
    public List<Transform> nearLights = new List<Transform>();
    public List<Transform> nearCanvas = new List<Transform>();
    [Space]
    public Transform enableCanvasPoint;

    float timer;

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            // Resetting to 0.2 limits the sphere query to five runs per second.
            timer = 0.2f;

            Collider[] lightColliders = Physics.OverlapSphere(transform.position, range, lightMask);

            foreach (Collider lightCollider in lightColliders)
            {
                if (!nearLights.Contains(lightCollider.transform))
                {
                    // Every collider on lightMask is expected to carry DynamicLightNear.
                    lightCollider.GetComponent<DynamicLightNear>().ToggleLightState_On();
                    nearLights.Add(lightCollider.transform);
                }
            }

            // The null filter drops lights destroyed since the last scan before any distance is
            // measured.
            nearLights = nearLights.Where(go => go != null).OrderBy(go => Vector3.Distance(transform.position, go.transform.position)).ToList();

            for (int i = 0; i < nearLights.Count; i++)
            {
                if (Vector3.Distance(transform.position, nearLights[i].transform.position) > range)
                {
                    nearLights[i].GetComponent<DynamicLightNear>().ToggleLightState_Off();
                    nearLights.Remove(nearLights[i]);
                }
            }
        }
    }
}
