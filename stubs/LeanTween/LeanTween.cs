// Stand-in for LeanTween: move, scale, rotate and value tweens with easing and loops, advanced by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInQuart, easeOutQuart, easeInExpo, easeOutExpo, easeInOutExpo, punch }

public class LTDescr
{
    internal GameObject target;
    internal Action<float> apply;
    internal float time, elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal int loop; // 0 once, 1 clamp, 2 ping-pong
    internal Action onComplete;

    internal AnimationCurve curve;
    public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
    public LTDescr setEase(AnimationCurve c) { curve = c; return this; }
    public LTDescr setLoopClamp() { loop = 1; return this; }
    public LTDescr setLoopPingPong() { loop = 2; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }

    float Ease(LeanTweenType e, float t) => curve != null ? curve.Evaluate(t) : EaseOf(e, t);

    internal static float EaseOf(LeanTweenType e, float t)
    {
        switch (e)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1 - (1 - t) * (1 - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
            case LeanTweenType.easeInQuart: return t * t * t * t;
            case LeanTweenType.easeOutQuart: return 1 - Mathf.Pow(1 - t, 4);
            case LeanTweenType.easeInExpo: return t == 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
            case LeanTweenType.easeOutExpo: return t == 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            case LeanTweenType.easeInOutExpo: return t == 0 || t == 1 ? t : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
            case LeanTweenType.punch: return Mathf.Sin(t * Mathf.PI * 3) * (1 - t);
            default: return t;
        }
    }

    /// <summary>Advances by dt; false once finished.</summary>
    internal bool Step(float dt)
    {
        elapsed += dt;
        float t = time <= 0 ? 1 : elapsed / time;
        if (loop == 2) { float k = Mathf.PingPong(t, 1); apply(Ease(ease, k)); return true; }
        if (loop == 1) { apply(Ease(ease, t % 1f)); return true; }
        apply(Ease(ease, Mathf.Clamp01(t)));
        if (t < 1) return true;
        onComplete?.Invoke();
        return false;
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    static LTDescr Add(GameObject go, float time, Action<float> apply)
    {
        if (runner == null)
        {
            var host = new GameObject("~LeanTween");
            DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTween>();
        }
        var d = new LTDescr { target = go, time = time, apply = apply };
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
            if (d.target == null || !d.Step(Time.deltaTime)) tweens.Remove(d);
    }

    public static LTDescr move(GameObject go, Vector3 to, float time) { Vector3 from = go.transform.position; return Add(go, time, k => go.transform.position = Vector3.LerpUnclamped(from, to, k)); }
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { Vector3 from = go.transform.localPosition; return Add(go, time, k => go.transform.localPosition = Vector3.LerpUnclamped(from, to, k)); }
    public static LTDescr scale(GameObject go, Vector3 to, float time) { Vector3 from = go.transform.localScale; return Add(go, time, k => go.transform.localScale = Vector3.LerpUnclamped(from, to, k)); }
    public static LTDescr rotate(GameObject go, Vector3 to, float time) { Vector3 from = go.transform.eulerAngles; return Add(go, time, k => go.transform.eulerAngles = Vector3.LerpUnclamped(from, to, k)); }
    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time) => Add(go, time, k => callback(Mathf.LerpUnclamped(from, to, k)));
    public static void cancel(GameObject go) => tweens.RemoveAll(d => d.target == go);
    public static bool isTweening(GameObject go) => tweens.Exists(d => d.target == go);
}
