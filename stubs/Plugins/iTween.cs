// A small working replacement for the iTween tweening library, with the calls and hash keys the game
// uses. Each tween is an iTween component on its target that waits its "delay", runs over its "time"
// (scaled seconds, 1 s by default, linear), and removes itself when done, so GetComponent<iTween>() tells
// whether one is running. ScaleTo scales the target to "scale"; ValueTo sends the value going from "from"
// to "to" to the "onupdate" method of "onupdatetarget" each frame; FadeTo and ShakePosition only take
// their time (nothing is drawn).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Scale, Value, Fade, Shake }

    Kind kind;
    Hashtable args;
    float elapsed;
    bool begun, done;
    Vector3 fromScale;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Shake, Hash("amount", amount, "time", time)); }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
    }

    float Number(string key, float fallback) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback; }

    void Update()
    {
        if (done || args == null) return;
        elapsed += Time.deltaTime;
        float delay = Number("delay", 0f), time = Number("time", 1f);
        if (elapsed < delay) return;
        if (!begun)
        {
            begun = true;
            fromScale = transform.localScale;
        }
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        if (kind == Kind.Scale && args.ContainsKey("scale"))
            transform.localScale = Vector3.Lerp(fromScale, (Vector3)args["scale"], t);
        else if (kind == Kind.Value && args.ContainsKey("onupdate"))
        {
            GameObject receiver = args["onupdatetarget"] as GameObject ?? gameObject;
            receiver.SendMessage((string)args["onupdate"], Mathf.Lerp(Number("from", 0f), Number("to", 0f), t));
        }
        if (t >= 1f)
        {
            done = true;
            Destroy(this);
        }
    }
}
