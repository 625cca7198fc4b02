// Stand-in for iTween: a tween component added to the animated GameObject. ValueTo (floats) and
// ScaleTo run over frames in scaled or unscaled time; callbacks go out by message name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static readonly List<iTween> running = new List<iTween>();

    bool scaleTween;
    Hashtable args;
    float time;
    float elapsed;
    bool ignoreTimeScale;
    bool started;
    bool stopped;
    Vector3 startScale;
    Vector3 endScale;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>Tweens a float from "from" to "to", sending each value to "onupdate".</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        launch(target, args, false);
    }

    /// <summary>Tweens the local scale to "scale", or only the axes given by "x", "y", "z".</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        launch(target, args, true);
    }

    /// <summary>Stops every running tween, without callbacks.</summary>
    public static void Stop()
    {
        foreach (iTween tween in running.ToArray())
            if (tween != null) tween.end();
        running.Clear();
    }

    static void launch(GameObject target, Hashtable args, bool scaleTween)
    {
        // A new tween replaces a running one of the same kind on the same object.
        foreach (iTween old in running.ToArray())
        {
            if (old == null) running.Remove(old);
            else if (old.gameObject == target && old.scaleTween == scaleTween) old.end();
        }
        iTween tween = target.AddComponent<iTween>();
        tween.scaleTween = scaleTween;
        tween.args = args;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        running.Add(tween);
    }

    void end()
    {
        stopped = true;
        running.Remove(this);
        Destroy(this);
    }

    void Update()
    {
        if (stopped) return;
        if (!started)
        {
            started = true;
            startScale = transform.localScale;
            endScale = args.ContainsKey("scale") ? (Vector3)args["scale"] : new Vector3(
                axis("x", startScale.x), axis("y", startScale.y), axis("z", startScale.z));
        }
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float p = time > 0 ? Math.Min(1f, elapsed / time) : 1f;
        if (scaleTween)
        {
            transform.localScale = startScale * (1f - p) + endScale * p;
        }
        else
        {
            float value = Convert.ToSingle(args["from"]) * (1f - p) + Convert.ToSingle(args["to"]) * p;
            if (args.ContainsKey("onupdate"))
                target("onupdatetarget").SendMessage((string)args["onupdate"], value);
        }
        if (p < 1f) return;
        end();
        if (args.ContainsKey("oncomplete"))
            target("oncompletetarget").SendMessage((string)args["oncomplete"]);
    }

    float axis(string key, float current)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : current;
    }

    GameObject target(string key)
    {
        return args.ContainsKey(key) ? (GameObject)args[key] : gameObject;
    }
}
