/*
 * Destroys the projectile after firing onDestroyEvent. The detaching variant first unparents the
 * children of each listed transform, so those children survive the destroy.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileMod_Destroy : MonoBehaviour
{
    public UnityEvent onDestroyEvent;
    public Transform[] detachChildren;


    public void DestroyProjectile_DetachChildren()
    {
        for (int i = 0; i < detachChildren.Length; i++)
        {
            detachChildren[i].DetachChildren();
        }
        onDestroyEvent.Invoke();
        Destroy(gameObject);
    }

    public void DestroyProjectile()
    {
        onDestroyEvent.Invoke();
        Destroy(gameObject);
    }
}
