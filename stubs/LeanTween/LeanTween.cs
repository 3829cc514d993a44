// Stand-in for LeanTween: a delayed call fires after its delay, and a value tween calls its callback with the
// value moving linearly from its start to its end over its time, on scaled time unless setIgnoreTimeScale(true).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;

public class LTDescr
{
    internal float Time;
    internal float Passed;
    internal bool IgnoreTimeScale;
    internal GameObject Owner;
    internal Action<float> OnUpdate;
    internal float From;
    internal float To;
    internal Action OnComplete;

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        IgnoreTimeScale = useUnScaledTime;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> Running = new List<LTDescr>();
    static readonly FrameHook Hook = new FrameHook(Update, () => Running.Clear());

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(new LTDescr { Owner = gameObject, OnUpdate = callOnUpdate, From = from, To = to, Time = time });
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(new LTDescr { Time = delayTime, OnComplete = callback });
    }

    static LTDescr Add(LTDescr d)
    {
        Hook.Ensure();
        Running.Add(d);
        return d;
    }

    static void Update()
    {
        foreach (var d in Running.ToList())
        {
            // A tween whose object has been destroyed is dropped, as LeanTween does.
            if (!(d.Owner is null) && d.Owner == null)
            {
                Running.Remove(d);
                continue;
            }
            d.Passed += d.IgnoreTimeScale ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
            var done = d.Passed >= d.Time;
            try
            {
                if (d.OnUpdate != null) d.OnUpdate(done || d.Time <= 0f ? d.To : d.From + (d.To - d.From) * (d.Passed / d.Time));
                if (!done) continue;
                Running.Remove(d);
                if (d.OnComplete != null) d.OnComplete();
            }
            catch (Exception e)
            {
                Running.Remove(d);
                Debug.LogException(e);
            }
        }
    }
}
