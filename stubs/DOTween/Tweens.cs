// Stand-in for DOTween (DG.Tweening): tweens that run over their duration, advanced at the start of every
// frame by Time.deltaTime (or Time.unscaledDeltaTime after SetUpdate(true)), with the ease applied to each
// value they set, OnComplete at the end, and sequences that play their appended tweens one after another.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using StandIns;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float Duration;
        internal float Elapsed;
        internal Ease Easing;
        internal bool IndependentUpdate;
        internal TweenCallback Completed;
        internal bool Alive = true;
        internal bool Nested;

        /// <summary>True when the object it animates has been destroyed; DOTween's safe mode then kills it.</summary>
        internal abstract bool TargetLost { get; }

        /// <summary>Sets everything it animates to how it stands at this time (0 to Duration).</summary>
        internal abstract void Render(float time);

        internal float EasedPosition(float time)
        {
            return Duration <= 0f ? 1f : EaseCurves.Evaluate(Easing, time / Duration);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tween of one value through a getter and a setter; the start value is read when it first plays.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> _getter;
        readonly DOSetter<T> _setter;
        readonly T _end;
        readonly Func<T, T, float, T> _lerp;
        readonly UnityEngine.Object _target;
        T _start;
        bool _started;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, UnityEngine.Object target)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            _lerp = lerp;
            _target = target;
            Duration = duration;
            Easing = Ease.OutQuad;
        }

        internal override bool TargetLost { get { return !(_target is null) && _target == null; } }

        internal override void Render(float time)
        {
            if (!_started)
            {
                _start = _getter();
                _started = true;
            }
            _setter(time >= Duration ? _end : _lerp(_start, _end, EasedPosition(time)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _items = new List<Tween>();
        readonly List<float> _starts = new List<float>();
        int _finished;

        internal Sequence()
        {
            Easing = Ease.Linear;
        }

        internal void Add(Tween t)
        {
            TweenManager.Remove(t);
            t.Nested = true;
            _starts.Add(Duration);
            _items.Add(t);
            Duration += t.Duration;
        }

        internal override bool TargetLost
        {
            get
            {
                for (var i = _finished; i < _items.Count; i++)
                    if (_items[i].TargetLost) return true;
                return false;
            }
        }

        internal override void Render(float time)
        {
            // At its end every tween still in it finishes, whatever rounding the positions carry.
            var end = time >= Duration;
            var at = EasedPosition(time) * Duration;
            while (_finished < _items.Count)
            {
                var item = _items[_finished];
                var local = at - _starts[_finished];
                if (!end && local < 0f) return;
                if (!end && local < item.Duration)
                {
                    item.Render(local);
                    return;
                }
                item.Render(item.Duration);
                _finished++;
                TweenManager.Call(item.Completed);
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Start(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, null));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Start(new ValueTweener<Color>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t), null));
        }

        public static Sequence Sequence()
        {
            return TweenManager.Start(new Sequence());
        }
    }

    public static class DOVirtual
    {
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * EaseCurves.Evaluate(easeType, lifetimePercentage);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return TweenManager.Start(new ValueTweener<Vector3>(() => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, (a, b, t) => a + (b - a) * t, target));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.Easing = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.IndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.Completed = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete, first sets it to its end and fires OnComplete. Nested tweens belong to their sequence.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.Alive || t.Nested) return;
            TweenManager.Remove(t);
            if (complete)
            {
                TweenManager.Render(t, t.Duration);
                TweenManager.Call(t.Completed);
            }
        }
    }

    /// <summary>Advances the playing tweens at the start of every frame.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> Playing = new List<Tween>();
        /// <summary>
        /// In this stub, playing tweens are advanced by a frame hook at the start of each frame,
        /// and the list is cleared when a PlayerLoop reset drops that hook. DOTween instead drives
        /// its tweens from the Update of its own DOTweenComponent object.
        /// </summary>
        static readonly FrameHook Hook = new FrameHook(Update, () => Playing.Clear());

        internal static T Start<T>(T t) where T : Tween
        {
            Hook.Ensure();
            Playing.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            t.Alive = false;
            Playing.Remove(t);
        }

        static void Update()
        {
            foreach (var t in Playing.ToList())
            {
                if (!t.Alive) continue;
                if (t.TargetLost)
                {
                    Remove(t);
                    continue;
                }
                t.Elapsed += t.IndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                var done = t.Elapsed >= t.Duration;
                if (!Render(t, done ? t.Duration : t.Elapsed) || !done || !t.Alive) continue;
                Remove(t);
                Call(t.Completed);
            }
        }

        /// <summary>Renders the tween; a failing getter or setter kills it, as in DOTween's safe mode.</summary>
        internal static bool Render(Tween t, float time)
        {
            try
            {
                t.Render(time);
                return true;
            }
            catch (Exception e)
            {
                Remove(t);
                Debug.LogWarning("DOTween: a tween's target or field is missing or null and the tween was killed: " + e.Message);
                return false;
            }
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
            }
        }
    }
}
