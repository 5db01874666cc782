// Stand-in for the camera shake package (CameraShake, CameraShakeTarget, CameraShakeAmplitudeCurve): keeps the running shakes, moves no camera.
using System.Collections.Generic;
using UnityEngine;

public enum CameraShakeTarget { Position, Rotation }

public enum CameraShakeAmplitudeCurve { FadeInOut25, FadeInOut50, FadeInOut75 }

public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;

    public class Shake
    {
        public float amplitude, frequency, duration, timeLeft;
        public CameraShakeTarget target;
        public CameraShakeAmplitudeCurve curve;
    }

    public readonly List<Shake> shakes = new List<Shake>();

    void Awake() => instance = this;

    public void Add(float amplitude, float frequency, float duration, CameraShakeTarget target = CameraShakeTarget.Position, CameraShakeAmplitudeCurve curve = CameraShakeAmplitudeCurve.FadeInOut25)
    {
        shakes.Add(new Shake { amplitude = amplitude, frequency = frequency, duration = duration, timeLeft = duration, target = target, curve = curve });
    }

    void Update()
    {
        foreach (Shake s in shakes) s.timeLeft -= Time.deltaTime;
        shakes.RemoveAll(s => s.timeLeft <= 0f);
    }
}
