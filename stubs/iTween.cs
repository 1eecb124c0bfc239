// Stand-in for the iTween asset: MoveTo, MoveBy and MoveAdd as linear tweens on the frame loop ("easetype" is ignored).
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tweens a GameObject's position linearly each frame through an iTween component added by Launch,
/// reading only the position keys, "islocal", "time" and "delay". Other keys such as "speed",
/// "oncomplete" or "looptype", which the real iTween acts on, are stored here but have no effect.
/// </summary>
public class iTween : MonoBehaviour
{
    bool relative;
    bool local;
    bool stopped;
    bool running;
    bool[] axes = new bool[3];
    Vector3 goal;
    Vector3 start;
    float done;
    float time = 1f;
    float delay;
    float elapsed;
    Hashtable named;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Moves to "position" or to the given "x", "y", "z" (world, or local with "islocal"); replaces a running move
    // unless that is the same move, as the real iTween does for moves started again every frame.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false);
    }

    // Moves by "amount" or "x", "y", "z" over the time.
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, true);
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, true);
    }

    static void Launch(GameObject target, Hashtable args, bool relative)
    {
        var named = new Hashtable();
        foreach (DictionaryEntry e in args)
        {
            named[e.Key.ToString().ToLowerInvariant()] = e.Value;
        }
        if (!relative)
        {
            foreach (iTween old in target.GetComponents<iTween>())
            {
                if (!old.relative && !old.stopped && old.named.Count == named.Count && named.Keys.Cast<object>().All(k => Equals(old.named[k], named[k])))
                {
                    return;
                }
                if (!old.relative)
                {
                    old.stopped = true;
                    Destroy(old);
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.relative = relative;
        tween.named = named;
        tween.local = named["islocal"] is bool b && b;
        object whole = named[relative ? "amount" : "position"];
        string[] names = { "x", "y", "z" };
        for (int i = 0; i < 3; i++)
        {
            tween.axes[i] = whole is Vector3 || named.ContainsKey(names[i]);
        }
        tween.goal = whole is Vector3 v ? v : new Vector3(Number(named["x"]), Number(named["y"]), Number(named["z"]));
        tween.time = named.ContainsKey("time") ? Number(named["time"]) : 1f;
        tween.delay = Number(named["delay"]);
    }

    static float Number(object o) => o == null ? 0f : Convert.ToSingle(o);

    void Update()
    {
        if (stopped)
        {
            return;
        }
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!running)
        {
            running = true;
            start = local ? transform.localPosition : transform.position;
        }
        elapsed += Time.deltaTime;
        float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        if (relative)
        {
            transform.Translate(goal * (t - done));
            done = t;
        }
        else
        {
            Vector3 p = Vector3.Lerp(start, goal, t);
            Vector3 now = local ? transform.localPosition : transform.position;
            Vector3 next = new Vector3(axes[0] ? p.x : now.x, axes[1] ? p.y : now.y, axes[2] ? p.z : now.z);
            if (local)
            {
                transform.localPosition = next;
            }
            else
            {
                transform.position = next;
            }
        }
        if (t >= 1f)
        {
            stopped = true;
            Destroy(this);
        }
    }
}
