// Stand-in for the LeanTween plug-in: move tweens on scaled time, run by a hidden runner object.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only linear and easeInOutBack exist here; LeanTween offers many more ease types.
/// </summary>
public enum LeanTweenType { linear, easeInOutBack }

public class LTDescr
{
    internal Transform target;
    internal bool local;
    internal Vector3 from, to;
    internal float time, elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    internal float Value(float t)
    {
        if (ease == LeanTweenType.linear) return t;
        const float s = 1.70158f * 1.525f;
        t *= 2;
        if (t < 1) return t * t * ((s + 1) * t - s) / 2;
        t -= 2;
        return (t * t * ((s + 1) * t + s) + 2) / 2;
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) => Add(gameObject.transform, false, to, time);

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) => Add(rectTrans, true, to, time);

    static LTDescr Add(Transform target, bool local, Vector3 to, float time)
    {
        if (!runner)
        {
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = target, local = local, from = local ? target.localPosition : target.position, to = to, time = time };
        runner.tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (!t.target) { tweens.Remove(t); continue; }
            t.elapsed += Time.deltaTime;
            float k = t.time <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.time);
            Vector3 p = t.from + (t.to - t.from) * t.Value(k);
            if (t.local) t.target.localPosition = p;
            else t.target.position = p;
            if (k >= 1) tweens.Remove(t);
        }
    }
}
