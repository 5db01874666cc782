// Stand-in for LeanTween (LeanTween, LTDescr, LeanTweenType): move/scale/rotate/value tweens advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// There are fewer ease types than in LeanTween, which also has circular, bounce, elastic and
/// spring eases, among others.
/// </summary>
public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInSine, easeOutSine, easeInOutSine,
    easeInExpo, easeOutExpo, easeInOutExpo, easeInBack, easeOutBack, easeInOutBack, punch
}

public class LTDescr
{
    internal enum Kind { Move, MoveLocal, Scale, Rotate, Value }
    internal GameObject go;
    internal Kind kind;
    internal Vector3 from, to;
    internal float time, passed, delay;
    internal bool started, ignoreTimeScale;
    internal int loop; // 0 once, 1 clamp, 2 ping-pong
    internal LeanTweenType ease = LeanTweenType.linear;
    internal AnimationCurve curve;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType type) { ease = type; curve = null; return this; }
    public LTDescr setEase(AnimationCurve c) { curve = c; return this; }
    public LTDescr setLoopClamp() { loop = 1; return this; }
    public LTDescr setLoopPingPong() { loop = 2; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setIgnoreTimeScale(bool b) { ignoreTimeScale = b; return this; }

    // Advances the tween; false once it is finished or its object is gone.
    internal bool Step()
    {
        if (go == null) return false;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0) { delay -= dt; return true; }
        if (!started)
        {
            started = true;
            Transform t = go.transform;
            if (kind == Kind.Move) from = t.position;
            else if (kind == Kind.MoveLocal) from = t.localPosition;
            else if (kind == Kind.Scale) from = t.localScale;
            else if (kind == Kind.Rotate)
            {
                from = t.eulerAngles;
                for (int i = 0; i < 3; i++) to[i] = from[i] + Mathf.DeltaAngle(from[i], to[i]);
            }
        }
        passed += dt;
        if (time <= 0 || (loop == 0 && passed >= time)) { Apply(1); onComplete?.Invoke(); return false; }
        float r = passed / time;
        if (loop == 1) r -= Mathf.Floor(r);
        else if (loop == 2) { r %= 2f; if (r > 1) r = 2 - r; }
        Apply(r);
        return true;
    }

    void Apply(float r)
    {
        float e = curve != null ? curve.Evaluate(r) : Ease(ease, r);
        Vector3 v = from + (to - from) * e;
        Transform t = go.transform;
        switch (kind)
        {
            case Kind.Move: t.position = v; break;
            case Kind.MoveLocal: t.localPosition = v; break;
            case Kind.Scale: t.localScale = v; break;
            case Kind.Rotate: t.eulerAngles = v; break;
            default: onUpdate?.Invoke(v.x); break;
        }
    }

    static float Ease(LeanTweenType type, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
        switch (type)
        {
            case LeanTweenType.easeInQuad: return In(t, 2);
            case LeanTweenType.easeOutQuad: return Out(t, 2);
            case LeanTweenType.easeInOutQuad: return InOut(t, 2);
            case LeanTweenType.easeInCubic: return In(t, 3);
            case LeanTweenType.easeOutCubic: return Out(t, 3);
            case LeanTweenType.easeInOutCubic: return InOut(t, 3);
            case LeanTweenType.easeInQuart: return In(t, 4);
            case LeanTweenType.easeOutQuart: return Out(t, 4);
            case LeanTweenType.easeInOutQuart: return InOut(t, 4);
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine: return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
            case LeanTweenType.easeInExpo: return t <= 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            case LeanTweenType.easeInOutExpo:
                if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
            case LeanTweenType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case LeanTweenType.easeOutBack: return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
            case LeanTweenType.easeInOutBack:
                return t < 0.5f ? Mathf.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2) / 2 : (Mathf.Pow(2 * t - 2, 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2;
            // A damped swing out to the target and back: 0 at both ends.
            case LeanTweenType.punch: return Mathf.Sin(3 * Mathf.PI * t) * Mathf.Exp(-4 * t) * 1.8f;
            default: return t;
        }
    }
    static float In(float t, float p) => Mathf.Pow(t, p);
    static float Out(float t, float p) => 1 - Mathf.Pow(1 - t, p);
    static float InOut(float t, float p) => t < 0.5f ? Mathf.Pow(2, p - 1) * Mathf.Pow(t, p) : 1 - Mathf.Pow(-2 * t + 2, p) / 2;
}

public static class LeanTween
{
    /// <summary>
    /// This list has no size limit; LeanTween keeps a fixed-size pool of tweens, whose size
    /// LeanTween.init sets.
    /// </summary>
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static GameObject runner;

    class Runner : MonoBehaviour
    {
        void Update()
        {
            foreach (LTDescr d in tweens.ToArray())
                if (tweens.Contains(d) && !d.Step()) tweens.Remove(d);
        }
    }

    static LTDescr Add(GameObject go, LTDescr.Kind kind, Vector3 to, float time)
    {
        if (runner == null)
        {
            runner = new GameObject("~LeanTween");
            runner.AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(runner);
        }
        var d = new LTDescr { go = go, kind = kind, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.Move, to, time);
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.MoveLocal, to, time);
    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.Scale, to, time);
    public static LTDescr rotate(GameObject go, Vector3 to, float time) => Add(go, LTDescr.Kind.Rotate, to, time);

    public static LTDescr value(GameObject go, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = Add(go, LTDescr.Kind.Value, new Vector3(to, 0, 0), time);
        d.from = new Vector3(from, 0, 0);
        d.started = true;
        d.onUpdate = callOnUpdate;
        return d;
    }

    public static void cancel(GameObject go) => tweens.RemoveAll(d => d.go == go);

    public static bool isTweening(GameObject go) => go != null && tweens.Exists(d => d.go == go);
}
