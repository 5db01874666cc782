/*
 * Relays two "player saw enemy" calls to inspector events and times how long the view charge stays
 * on. currSeeTimerView grows by deltaTime while chargeView is true, which ToggleStateView sets,
 * and drops back to zero as soon as it is false.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerLookEnemy : MonoBehaviour
{
    public UnityEvent onPlayerSeeEnemyEvent;
    public UnityEvent onPlayerSeeEnemyViewEvent;

    public float currSeeTimerView;

    public bool chargeView;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (chargeView)
        {
            currSeeTimerView += Time.deltaTime;
        }
        else
        {
            currSeeTimerView = 0;
        }
    }

    public void PlayerSawEnemy()
    {
        onPlayerSeeEnemyEvent.Invoke();
    }

    public void PlayerSawEnemyView()
    {
        onPlayerSeeEnemyViewEvent.Invoke();
    }

    public void ToggleStateView(bool _state)
    {
        chargeView = _state;
    }
}
