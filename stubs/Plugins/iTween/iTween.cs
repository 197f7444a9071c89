// Stands in for the iTween plug-in: moves a GameObject to a position, or fades its graphics to an alpha, over time, frame by frame.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float duration, elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        foreach (iTween old in target.GetComponents<iTween>()) if (!old.fade) Destroy(old);
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = position;
        tween.duration = time;
        if (time <= 0f) target.transform.position = position;
    }

    bool fade;
    float fromAlpha, toAlpha, delay;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }

    /// <summary>Fades the alpha of the object's graphics and sprites ("alpha", "time", "delay").</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.fade = true;
        tween.toAlpha = args.ContainsKey("alpha") ? System.Convert.ToSingle(args["alpha"]) : 0f;
        tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
        tween.fromAlpha = -1f;
    }

    float Alpha
    {
        get
        {
            UnityEngine.UI.Graphic g = GetComponent<UnityEngine.UI.Graphic>();
            if (g != null) return g.color.a;
            SpriteRenderer r = GetComponent<SpriteRenderer>();
            return r != null ? r.color.a : 1f;
        }
        // This stub sets the colors of UI graphics and sprite renderers, while iTween fades the
        // colors of the object's renderer materials.
        set
        {
            foreach (UnityEngine.UI.Graphic g in GetComponents<UnityEngine.UI.Graphic>()) g.color.a = value;
            foreach (SpriteRenderer r in GetComponents<SpriteRenderer>()) r.color.a = value;
        }
    }

    void Update()
    {
        if (fade)
        {
            if (delay > 0f) { delay -= Time.deltaTime; return; }
            if (fromAlpha < 0f) fromAlpha = Alpha;
            elapsed += Time.deltaTime;
            Alpha = Mathf.Lerp(fromAlpha, toAlpha, duration > 0f ? elapsed / duration : 1f);
            if (elapsed >= duration) Destroy(this);
            return;
        }
        if (delay > 0f) { delay -= Time.deltaTime; return; }
        elapsed += Time.deltaTime;
        transform.position = Vector3.Lerp(from, to, duration > 0f ? elapsed / duration : 1f);
        if (elapsed >= duration) Destroy(this);
    }

    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInSine, easeOutSine, easeInOutSine, spring, punch }

    /// <summary>Moves the object to "position" over "time", after "delay" ("islocal": the position is local; "easetype" is taken as linear).</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        // A Transform given as "position" throws an invalid cast here, while iTween also accepts a
        // Transform and moves to it.
        Vector3 pos = args.ContainsKey("position") ? (Vector3)args["position"] : target.transform.position;
        bool local = args.ContainsKey("islocal") && System.Convert.ToBoolean(args["islocal"]);
        // Here "islocal" adds the parent's world position and ignores the parent's rotation and
        // scale, while iTween tweens localPosition.
        if (local && target.transform.parent != null) pos = target.transform.parent.position + pos;
        float time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        MoveTo(target, pos, time);
        if (args.ContainsKey("delay"))
            foreach (iTween t in target.GetComponents<iTween>()) if (!t.fade) t.delay = System.Convert.ToSingle(args["delay"]);
    }
}
