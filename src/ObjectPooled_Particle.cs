/*
 * A pooled effect that restarts on each request. It toggles its object off and on, then returns
 * itself to the pool under poolTag after delayToDisable seconds. DiscardToPool returns it at once.
 */
using UnityEngine;

public class ObjectPooled_Particle : MonoBehaviour, MyPooler.IPooledObject
{
    public string poolTag;
    public float delayToDisable = 2;
    public void OnRequestedFromPool()
    {
        // The off-then-on toggle re-enables the object even when it was already active.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        Invoke("Disable", delayToDisable);
    }
    void Disable()
    {
        MyPooler.ObjectPooler.Instance.ReturnToPool(poolTag, gameObject);
    }
    public void DiscardToPool()
    {
        MyPooler.ObjectPooler.Instance.ReturnToPool(poolTag, gameObject);
    }
}
