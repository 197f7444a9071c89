// Stands in for the LeanTween plug-in: tweens that move a GameObject over frames (after a delay, with an ease)
// and call their callback when done, and LTSpline, a path through points.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only the linear and quadratic ease types are kept here, unlike LeanTween's LeanTweenType, which
/// also has others such as easeOutBounce and punch.
/// </summary>
public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad }

public class LTDescr
{
    internal GameObject target;
    internal float time, delay, passed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool useEstimatedTime, orientToPath2d, started;
    internal Action onStart;
    internal Action<float> apply;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setOnComplete(Action done) { onComplete = done; return this; }
    public LTDescr setUseEstimatedTime(bool estimated) { useEstimatedTime = estimated; return this; }
    public LTDescr setOrientToPath2d(bool orient) { orientToPath2d = orient; return this; }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return -t * (t - 2f);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            default: return t;
        }
    }

    /// <summary>Advances by dt; true when finished.</summary>
    internal bool Step(float dt)
    {
        if (target == null) return true;
        if (delay > 0f) { delay -= dt; if (delay > 0f) return false; dt = -delay; delay = 0f; }
        if (!started) { started = true; onStart?.Invoke(); }
        passed += dt;
        float t = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        apply(Eased(t));
        if (t < 1f) return false;
        onComplete?.Invoke();
        return true;
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject target, float time, Action start, Action<float> apply)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr { target = target, time = time, onStart = start, apply = apply };
        runner.tweens.Add(d);
        return d;
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        float from = 0f;
        return Add(go, time, () => from = go.transform.localPosition.x, t =>
        {
            Vector3 p = go.transform.localPosition; p.x = Mathf.LerpUnclamped(from, to, t); go.transform.localPosition = p;
        });
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        float from = 0f;
        return Add(go, time, () => from = go.transform.position.y, t =>
        {
            Vector3 p = go.transform.position; p.y = Mathf.LerpUnclamped(from, to, t); go.transform.position = p;
        });
    }

    public static LTDescr rotateAround(GameObject go, Vector3 axis, float degrees, float time)
    {
        float done = 0f;
        return Add(go, time, null, t =>
        {
            float step = degrees * t - done; done += step;
            go.transform.RotateAround(go.transform.position, axis, step);
        });
    }

    public static LTDescr moveSpline(GameObject go, Vector3[] path, float time)
    {
        LTSpline spline = new LTSpline(path);
        LTDescr d = null;
        d = Add(go, time, null, t =>
        {
            if (d.orientToPath2d) spline.place2d(go.transform, t);
            else go.transform.position = spline.point(t);
        });
        return d;
    }

    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
            if (d.Step(d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime)) tweens.Remove(d);
    }
}

/// <summary>A path through points; the first and last points only steer the ends (as control points).</summary>
public class LTSpline
{
    public Vector3[] pts;

    public LTSpline(params Vector3[] pts) { this.pts = pts; }

    public Vector3 point(float ratio)
    {
        int sections = pts.Length - 3;
        if (sections < 1) return pts.Length > 0 ? pts[pts.Length / 2] : Vector3.zero;
        float u = Mathf.Clamp01(ratio) * sections;
        int i = Mathf.Min(Mathf.FloorToInt(u), sections - 1);
        u -= i;
        Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], e = pts[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + e) * (u * u * u) + (2f * a - 5f * b + 4f * c - e) * (u * u) + (-a + c) * u + 2f * b);
    }

    /// <summary>Puts the transform on the path at the ratio, turned (about z) along the path.</summary>
    public void place2d(Transform transform, float ratio)
    {
        transform.position = point(ratio);
        Vector3 ahead = point(Mathf.Min(1f, ratio + 0.001f)) - transform.position;
        if (ahead.magnitude > 1e-6f) transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(ahead.y, ahead.x) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// This stub draws nothing, unlike LeanTween's LTSpline.gizmoDraw, which draws the path with
    /// gizmo lines.
    /// </summary>
    public void gizmoDraw(float t) { }
}
