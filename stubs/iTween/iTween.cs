// Stand-in for iTween (outside code): a small working replacement. Each call adds a tween component
// to the object that runs over frames with time, delay, islocal, easetype and looptype (keys matched
// without case), and calls onupdate/oncomplete by name on their target (oncompletetarget or the
// moved object) with oncompleteparams. One tween of a kind runs on an object, as in iTween.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// A tween waits out its delay, reads start and target on its first running frame, then each Update
/// applies the eased fraction of elapsed over time; at the end it removes itself and sends
/// oncomplete, or restarts, reversing for pingPong.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo, easeInOutExpo, easeOutElastic, spring }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Move, Scale, Rotate, Value, Shake }

    Kind kind;
    Hashtable args;
    float time = 1f, delay, elapsed;
    bool local, forward = true;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    Vector3 from, to;
    bool running;

    public static Hashtable Hash(params object[] items)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < items.Length; i += 2) h[items[i]] = items[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.Shake, args); }

    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) DestroyImmediate(t);
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        // As iTween: one tween of a kind runs on an object (value tweens aside). The same one asked
        // again is dropped; another one takes the running one's place.
        foreach (var old in target.GetComponents<iTween>())
        {
            if (kind == Kind.Value || old.kind != kind) continue;
            if (old.args.Count == args.Count && args.Keys.Cast<object>().All(k => Equals(old.args[k], args[k]))) return;
            DestroyImmediate(old);
        }
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        // Only time sets the length and scaled Time.deltaTime drives it; iTween's speed and
        // ignoretimescale keys are ignored.
        t.time = Float(args, "time", 1f);
        t.delay = Float(args, "delay", 0f);
        t.local = Get(args, "islocal") is bool b ? b : kind == Kind.Scale;
        // easetype and looptype count only as enum values; a name given as a string, which iTween
        // accepts, keeps the default.
        if (Get(args, "easetype") is EaseType e) t.ease = e;
        if (Get(args, "looptype") is LoopType l) t.loop = l;
    }

    static object Get(Hashtable args, string key)
    {
        foreach (DictionaryEntry e in args)
            if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        return null;
    }
    static float Float(Hashtable args, string key, float def)
    {
        var v = Get(args, key);
        return v == null ? def : Convert.ToSingle(v);
    }

    Vector3 Current()
    {
        switch (kind)
        {
            case Kind.Scale: return transform.localScale;
            case Kind.Rotate: return local ? transform.localEulerAngles : transform.eulerAngles;
            default: return local ? transform.localPosition : transform.position;
        }
    }

    void Apply(Vector3 v)
    {
        switch (kind)
        {
            case Kind.Scale: transform.localScale = v; break;
            case Kind.Rotate: if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
            default: if (local) transform.localPosition = v; else transform.position = v; break;
        }
    }

    void Begin()
    {
        running = true;
        if (kind == Kind.Value)
        {
            // Only numbers here; iTween's ValueTo also tweens Vector3, Color and Rect values.
            from = new Vector3(Float(args, "from", 0f), 0, 0);
            to = new Vector3(Float(args, "to", 0f), 0, 0);
            return;
        }
        from = Current();
        string whole = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : kind == Kind.Rotate ? "rotation" : null;
        to = whole != null && Get(args, whole) is Vector3 v ? v : from;
        // The shake size comes only from x, y and z; iTween's amount key is ignored.
        if (kind == Kind.Shake) to = Vector3.zero;
        string[] axes = { "x", "y", "z" };
        for (int i = 0; i < 3; i++)
        {
            var a = Get(args, axes[i]);
            if (a != null) to[i] = Convert.ToSingle(a);
        }
    }

    void Update()
    {
        if (!running)
        {
            delay -= Time.deltaTime;
            if (delay > 0) return;
            Begin();
        }
        elapsed += Time.deltaTime;
        float p = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
        float e = Ease(forward ? p : 1f - p);
        if (kind == Kind.Shake)
        {
            Vector3 amp = to * (1f - p);
            Apply(p >= 1f ? from : from + new Vector3(UnityEngine.Random.Range(-amp.x, amp.x), UnityEngine.Random.Range(-amp.y, amp.y), UnityEngine.Random.Range(-amp.z, amp.z)));
        }
        else if (kind == Kind.Value) Call("onupdate", "onupdatetarget", from.x + (to.x - from.x) * e);
        else Apply(from + (to - from) * e);
        if (p < 1f) return;
        if (loop == LoopType.none)
        {
            DestroyImmediate(this);
            Call("oncomplete", "oncompletetarget", Get(args, "oncompleteparams"));
            return;
        }
        elapsed = 0f;
        if (loop == LoopType.pingPong) forward = !forward;
    }

    void Call(string methodKey, string targetKey, object arg)
    {
        var method = Get(args, methodKey) as string;
        if (string.IsNullOrEmpty(method)) return;
        var target = Get(args, targetKey) as GameObject ?? gameObject;
        if (target != null) target.SendMessage(method, arg);
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            case EaseType.spring:
            default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
