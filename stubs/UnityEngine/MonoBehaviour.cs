// Stand-in for Unity's MonoBehaviour, its coroutines and the player loop that calls them: Awake when a
// behaviour first becomes active, OnEnable and OnDisable, Start before its first Update, Update and
// LateUpdate each frame, OnDestroy; every frame lasts 1/60 s of unscaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started, _enabledCalled;
        internal List<Coroutine> _coroutines = new List<Coroutine>();

        internal override void ResetState()
        {
            _awoken = _started = _enabledCalled = false;
            _coroutines = new List<Coroutine>();
        }

        internal void Call(string method)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try
                {
                    var result = m.Invoke(this, null);
                    // Any message that returns an IEnumerator is run as a coroutine here, Awake
                    // and OnEnable included. Unity accepts a coroutine for Start but not for Awake
                    // or OnEnable.
                    if (result is IEnumerator e) StartCoroutine(e);
                }
                catch (TargetInvocationException e)
                {
                    // As in Unity, an exception in a message is logged and the frame goes on.
                    Debug.LogException(e.InnerException);
                }
                return;
            }
        }

        internal void CallAwake()
        {
            if (_awoken) return;
            _awoken = true;
            PlayerLoop.Track(this);
            Call("Awake");
        }

        internal void CallEnable()
        {
            if (_enabledCalled || !isActiveAndEnabled) return;
            _enabledCalled = true;
            Call("OnEnable");
        }

        internal void CallDisable()
        {
            if (!_enabledCalled) return;
            _enabledCalled = false;
            // Unity stops a behaviour's coroutines when its GameObject is deactivated, but not
            // when the behaviour alone is disabled. This stub clears them in both cases and on
            // destroy.
            _coroutines.Clear();
            Call("OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        /// <summary>An exception ends the coroutine and is logged, as in Unity.</summary>
        internal void Step(Coroutine c)
        {
            try
            {
                c.Step();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.Stop();
            }
            if (c.Done) _coroutines.Remove(c);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) { _coroutines.Remove(routine); }
        public void StopCoroutine(IEnumerator routine) { _coroutines.RemoveAll(c => c.Routine == routine); }
        public void StopAllCoroutines() { _coroutines.Clear(); }

        /// <summary>
        /// A pending Invoke runs as a coroutine here, so StopAllCoroutines cancels it. In Unity
        /// only CancelInvoke does that, and Unity logs an error for a missing method where this
        /// stub skips it.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeLater(methodName, time));
        }

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waiting;

        internal Coroutine(IEnumerator routine)
        {
            Routine = routine;
            _stack.Push(routine);
        }

        internal IEnumerator Routine { get; }
        internal void Stop() { _stack.Clear(); }
        internal bool Done { get { return _stack.Count == 0; } }
        internal bool WaitsForEndOfFrame { get { return _waiting is WaitForEndOfFrame; } }

        bool Blocked()
        {
            switch (_waiting)
            {
                case WaitForSeconds w: return Time.time < w.Until;
                case WaitForSecondsRealtime r: return Time.realtimeSinceStartup < r.Until;
                case Coroutine c: return !c.Done;
                case AsyncOperation a: return !a.isDone;
                case CustomYieldInstruction y: return y.keepWaiting;
                default: return false;
            }
        }

        /// <summary>Runs the routine to its next yield, unless what it waits on is still pending.</summary>
        internal void Step()
        {
            if (Blocked()) return;
            _waiting = null;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waiting = current;
                if (current is WaitForSeconds w) w.Until = Time.time + w.Seconds;
                if (current is WaitForSecondsRealtime r) r.Until = Time.realtimeSinceStartup + r.Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSecondsRealtime(float time) { Seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is fixed at 0.9 until the operation is done, whereas Unity's value grows as the
        /// operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    /// <summary>
    /// The host's frame loop: the example and the tests call RunFrame; it is not part of Unity's API.
    /// </summary>
    public static class PlayerLoop
    {
        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly List<Action> _frameActions = new List<Action>();

        public static IEnumerable<GameObject> AllObjects { get { return _roots.ToList(); } }

        internal static void Register(GameObject go) { if (!_roots.Contains(go)) _roots.Add(go); }
        internal static void Unregister(GameObject go) { _roots.Remove(go); }
        internal static bool IsRegistered(GameObject go) { return _roots.Contains(go); }
        internal static void Track(MonoBehaviour b) { _behaviours.Add(b); }

        /// <summary>Runs once at the start of every frame, for the stand-ins that move on in time.</summary>
        public static void OnFrame(Action action) { _frameActions.Add(action); }

        /// <summary>Raised by Reset, for the stand-ins to drop the state of the run it ends.</summary>
        internal static event Action Resetting;

        /// <summary>Forgets every object and loaded asset, for a fresh start (each test begins with one).</summary>
        public static void Reset()
        {
            foreach (var g in _roots.ToList()) DestroyNow(g);
            _roots.Clear();
            _behaviours.Clear();
            _toDestroy.Clear();
            _frameActions.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.ClearCache();
            Resetting?.Invoke();
        }

        public static void RunFrame()
        {
            Time.Advance();
            foreach (var a in _frameActions.ToList()) a();
            var live = _behaviours.Where(b => b.isActiveAndEnabled).ToList();
            foreach (var b in live.Where(b => !b._started && b.isActiveAndEnabled))
            {
                b._started = true;
                b.Call("Start");
            }
            // No FixedUpdate or physics message is ever sent in this loop, unlike Unity's.
            foreach (var b in live.Where(b => b._started && b.isActiveAndEnabled)) b.Call("Update");
            foreach (var b in live.Where(b => b.isActiveAndEnabled)) Step(b, false);
            foreach (var b in live.Where(b => b._started && b.isActiveAndEnabled)) b.Call("LateUpdate");
            foreach (var b in live.Where(b => b.isActiveAndEnabled)) Step(b, true);
            SceneManagement.SceneManager.EndOfFrame();
            foreach (var o in _toDestroy.ToList()) DestroyNow(o);
            _toDestroy.Clear();
        }

        public static void RunFrames(int count) { for (var i = 0; i < count; i++) RunFrame(); }

        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds * 60f)); }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live behaviour.</summary>
        public static void SendApplicationMessage(string message, params object[] args)
        {
            foreach (var b in _behaviours.Where(b => b.isActiveAndEnabled).ToList())
            {
                var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.GetParameters().Length == args.Length) m.Invoke(b, args);
            }
        }

        static void Step(MonoBehaviour b, bool endOfFrame)
        {
            foreach (var c in b._coroutines.ToList())
            {
                if (c.WaitsForEndOfFrame != endOfFrame || !b._coroutines.Contains(c)) continue;
                b.Step(c);
            }
        }

        internal static void DestroyLater(Object o) { if (!_toDestroy.Contains(o)) _toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            var go = o as GameObject;
            if (go == null && o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) { mb.CallDisable(); mb.Call("OnDestroy"); _behaviours.Remove(mb); }
                c.gameObject._components.Remove(c);
                o._destroyed = true;
                return;
            }
            if (o is Transform t) go = t.gameObject;
            if (go == null) { o._destroyed = true; return; }
            foreach (var b in go.AllBehaviours(true).Where(b => b.isActiveAndEnabled).ToList()) b.CallDisable();
            foreach (var tr in go.transform.SelfAndDescendants(true).Reverse().ToList())
            {
                foreach (var comp in tr.gameObject._components)
                {
                    if (comp is MonoBehaviour mb && mb._awoken) { mb.Call("OnDestroy"); _behaviours.Remove(mb); }
                    comp._destroyed = true;
                }
                tr.gameObject._destroyed = true;
            }
            go.transform.parent?._children.Remove(go.transform);
            _roots.Remove(go);
        }
    }
}
