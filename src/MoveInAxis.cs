/*
 * Ping-pongs forever between its starting local position and (0, 0.08, 0), shaped by yAxisCurve.
 * Each leg takes 0.65 s scaled by 0.85–1.15, so copies fall out of step.
 */
using UnityEngine;

public class MoveInAxis : MonoBehaviour
{
    public AnimationCurve yAxisCurve;
    void Start()
    {
        LeanTween.moveLocal(gameObject, new Vector3(0, .08f, 0), .65f * Random.Range(.85f, 1.15f)).setLoopPingPong().setEase(yAxisCurve);
    }
}
