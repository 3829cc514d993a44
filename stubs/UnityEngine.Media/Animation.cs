// Stand-in for Unity's Animator and its controller types (AnimatorStateInfo, StateMachineBehaviour, RuntimeAnimatorController, AnimatorOverrideController, AnimatorControllerParameter, AnimatorUpdateMode): nothing is drawn; states come from the host's AnimatorTable, move on in time and end after their length.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;
        readonly float _normalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            _name = name;
            _normalizedTime = normalizedTime;
        }

        /// <summary>Time in the state over its length: 1 at its end; a state that stays keeps counting its loops.</summary>
        public float normalizedTime { get { return _normalizedTime; } }

        /// <summary>The state's name, or a full path ending in ".name" ("Base Layer.Idle").</summary>
        public bool IsName(string name)
        {
            return _name != null && name != null && (name == _name || name.EndsWith("." + _name));
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// The host's short table of animator controller states (not Unity's API: the game's controllers are not in
    /// this project). A table is keyed by the controller's name, or by the end of the animator object's path
    /// ("_titleScreen/_animator"; "(Clone)" is ignored; the longest matching path wins). The first state listed
    /// for a layer is where that layer starts; without a table a layer starts in "Idle", which never ends.
    /// A trigger enters the state whose Trigger it is, else the state named after it, else a state named after
    /// it that lasts DefaultLength and then goes back to where layer 0 started. Define tables before the scenes
    /// are built: an animator reads its table when it first runs.
    /// </summary>
    public static class AnimatorTable
    {
        public const float DefaultLength = 0.5f;
        public const string DefaultState = "Idle";

        static readonly Dictionary<string, State[]> _tables = new Dictionary<string, State[]>();

        public sealed class State
        {
            public State(string name) : this(name, DefaultLength) { }
            public State(string name, float length) { Name = name; Length = length; }

            public string Name;
            /// <summary>Seconds; normalizedTime reaches 1 at the end (at once when 0).</summary>
            public float Length;
            public int Layer;
            /// <summary>A trigger that enters this state from any state.</summary>
            public string Trigger;
            /// <summary>The state entered when this one ends; null: it stays, and normalizedTime goes on past 1.</summary>
            public string Next;
            /// <summary>Called on entering, staying in and leaving the state; each animator gets its own copies.</summary>
            public readonly List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
            /// <summary>Animation events: methods called on the animator's object when normalizedTime passes them.</summary>
            public readonly List<Event> Events = new List<Event>();
        }

        public sealed class Event
        {
            public Event(float normalizedTime, string method) : this(normalizedTime, method, null) { }

            public Event(float normalizedTime, string method, object argument)
            {
                NormalizedTime = normalizedTime;
                Method = method;
                Argument = argument;
            }

            public readonly float NormalizedTime;
            public readonly string Method;
            public readonly object Argument;
        }

        public static void Define(string key, params State[] states) { _tables[key] = states; }

        internal static State[] Find(Animator animator)
        {
            var controller = animator.runtimeAnimatorController;
            if (controller != null && _tables.TryGetValue(Plain(controller.name), out var byController)) return byController;
            var path = new List<string>();
            for (var t = animator.transform; t != null; t = t.parent) path.Insert(0, Plain(t.gameObject.name));
            State[] best = null;
            var bestLength = 0;
            foreach (var entry in _tables)
            {
                var key = entry.Key.Split('/');
                if (key.Length <= bestLength || key.Length > path.Count) continue;
                var matches = true;
                for (var i = 0; i < key.Length && matches; i++) matches = key[key.Length - 1 - i] == path[path.Count - 1 - i];
                if (!matches) continue;
                best = entry.Value;
                bestLength = key.Length;
            }
            return best;
        }

        static string Plain(string name) { return name == null ? null : name.Replace("(Clone)", "").Trim(); }
    }

    public class Animator : Behaviour, IMediaClock
    {
        sealed class Layer
        {
            public AnimatorTable.State State;
            public float Time;
            public bool Entered;
        }

        RuntimeAnimatorController _controller;
        AnimatorTable.State[] _table;
        List<Layer> _layers = new List<Layer>();
        Dictionary<AnimatorTable.State, StateMachineBehaviour[]> _copies = new Dictionary<AnimatorTable.State, StateMachineBehaviour[]>();
        Dictionary<string, List<StateMachineBehaviour>> _added = new Dictionary<string, List<StateMachineBehaviour>>();
        Dictionary<string, AnimatorTable.State> _made = new Dictionary<string, AnimatorTable.State>();
        Dictionary<string, object> _parameters = new Dictionary<string, object>();
        List<string> _pending = new List<string>();
        bool _wasActive;

        public Animator() { MediaClock.Track(this); }

        public AnimatorUpdateMode updateMode { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set { _controller = value; Rebind(); }
        }

        /// <summary>The table's triggers, and every parameter set since the animator started.</summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                Sync();
                return Table.Select(s => s.Trigger).Where(n => n != null).Concat(_parameters.Keys)
                    .Distinct().Select(n => new AnimatorControllerParameter { name = n }).ToArray();
            }
        }

        /// <summary>CRC-32 of the name's UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        // Like Unity, an animator that is not active and enabled ignores its parameters.
        public void SetTrigger(string name)
        {
            if (!Sync()) return;
            _parameters[name] = true;
            _pending.Add(name);
        }

        public void ResetTrigger(string name)
        {
            if (!Sync()) return;
            if (_parameters.ContainsKey(name)) _parameters[name] = false;
            _pending.RemoveAll(p => p == name);
        }

        public void SetBool(string name, bool value)
        {
            if (!Sync()) return;
            _parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            if (!Sync()) return;
            _parameters[name] = value;
        }

        /// <summary>True while a trigger waits to move the layer at the next update.</summary>
        public bool IsInTransition(int layerIndex)
        {
            Sync();
            return _pending.Any(p => Target(p).Layer == layerIndex);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            return Info(LayerAt(layerIndex));
        }

        /// <summary>Moves the animator on by deltaTime now, on top of its own update each frame.</summary>
        public void Update(float deltaTime) { Step(deltaTime); }

        bool IMediaClock.Tick()
        {
            if (_destroyed) return false;
            Step(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            return true;
        }

        internal override void ResetState()
        {
            base.ResetState();
            _table = null;
            _layers = new List<Layer>();
            _copies = new Dictionary<AnimatorTable.State, StateMachineBehaviour[]>();
            _added = _added.ToDictionary(p => p.Key, p => p.Value.Select(b => Instantiate(b)).ToList());
            _made = new Dictionary<string, AnimatorTable.State>();
            _parameters = new Dictionary<string, object>();
            _pending = new List<string>();
            _wasActive = false;
            MediaClock.Track(this);
        }

        /// <summary>Like Unity, an animator that becomes active again starts over from its first states.</summary>
        bool Sync()
        {
            MediaClock.Track(this);
            var active = isActiveAndEnabled;
            if (active && !_wasActive) Rebind();
            _wasActive = active;
            return active;
        }

        void Rebind()
        {
            _table = null;
            _layers.Clear();
            _copies.Clear();
            _made.Clear();
            _parameters.Clear();
            _pending.Clear();
        }

        /// <summary>The host's table for this animator, read when it first runs.</summary>
        AnimatorTable.State[] Table
        {
            get
            {
                Bind();
                return _table;
            }
        }

        /// <summary>Reads the table, copies its behaviours for this animator and makes each layer it names.</summary>
        void Bind()
        {
            if (_table != null) return;
            _table = AnimatorTable.Find(this) ?? new AnimatorTable.State[0];
            foreach (var s in _table) _copies[s] = s.Behaviours.Select(b => Instantiate(b)).ToArray();
            LayerAt(_table.Length > 0 ? _table.Max(s => s.Layer) : 0);
        }

        Layer LayerAt(int index)
        {
            Bind();
            while (_layers.Count <= index) _layers.Add(new Layer { State = StartOf(_layers.Count) });
            return _layers[index];
        }

        AnimatorTable.State StartOf(int layer)
        {
            return Table.FirstOrDefault(s => s.Layer == layer) ?? Made(AnimatorTable.DefaultState, layer, null);
        }

        AnimatorTable.State Find(string name, int layer)
        {
            return Table.FirstOrDefault(s => s.Name == name && s.Layer == layer) ?? Table.FirstOrDefault(s => s.Name == name) ?? Made(name, layer, null);
        }

        AnimatorTable.State Made(string name, int layer, string next)
        {
            var key = name + "\n" + layer + "\n" + next;
            if (!_made.TryGetValue(key, out var state)) _made[key] = state = new AnimatorTable.State(name) { Layer = layer, Next = next };
            return state;
        }

        AnimatorTable.State Target(string trigger)
        {
            var target = Table.FirstOrDefault(s => s.Trigger == trigger) ?? Table.FirstOrDefault(s => s.Name == trigger);
            if (target != null) return target;
            var start = StartOf(0);
            return start.Name == trigger ? start : Made(trigger, 0, start.Name);
        }

        IEnumerable<StateMachineBehaviour> BehavioursOf(AnimatorTable.State state)
        {
            var copies = _copies.TryGetValue(state, out var c) ? c : new StateMachineBehaviour[0];
            return _added.TryGetValue(state.Name, out var added) ? copies.Concat(added).ToList() : copies;
        }

        static float Normalized(Layer layer) { return layer.State.Length > 0 ? layer.Time / layer.State.Length : 1f; }

        static AnimatorStateInfo Info(Layer layer) { return new AnimatorStateInfo(layer.State.Name, Normalized(layer)); }

        void Step(float deltaTime)
        {
            if (!Sync()) return;
            Bind();
            for (var i = 0; i < _layers.Count; i++)
                if (!_layers[i].Entered) Enter(i, _layers[i].State);
            var pending = _pending;
            _pending = new List<string>();
            foreach (var p in pending)
            {
                var target = Target(p);
                _parameters[p] = false;
                Go(target.Layer, target);
            }
            for (var i = 0; i < _layers.Count; i++)
            {
                var layer = _layers[i];
                var state = layer.State;
                var before = Normalized(layer);
                layer.Time += deltaTime;
                var after = Normalized(layer);
                // A state that ends this frame passes its events at its end, whatever the rounding.
                if (state.Next != null && after >= 1f - 1e-4f) after = Math.Max(after, 1f);
                FireEvents(layer, state, before, after);
                if (layer.State != state) continue;
                foreach (var b in BehavioursOf(state)) b.OnStateUpdate(this, Info(layer), i);
                if (layer.State == state && state.Next != null && after >= 1f - 1e-4f) Go(i, Find(state.Next, i));
            }
        }

        void Go(int index, AnimatorTable.State target)
        {
            var layer = LayerAt(index);
            if (layer.Entered)
                foreach (var b in BehavioursOf(layer.State)) b.OnStateExit(this, Info(layer), index);
            Enter(index, target);
        }

        void Enter(int index, AnimatorTable.State state)
        {
            var layer = _layers[index];
            layer.State = state;
            layer.Time = 0f;
            layer.Entered = true;
            foreach (var b in BehavioursOf(state)) b.OnStateEnter(this, Info(layer), index);
            foreach (var e in state.Events)
                if (layer.State == state && e.NormalizedTime <= 0f) gameObject.SendMessage(e.Method, e.Argument);
        }

        /// <summary>Events passed between two normalized times; a state that stays fires them again on every loop.</summary>
        void FireEvents(Layer layer, AnimatorTable.State state, float before, float after)
        {
            if (after <= before) return;
            var lastLoop = state.Next == null ? (int)Math.Floor(after) : 0;
            for (var loop = (int)Math.Floor(before); loop <= lastLoop; loop++)
                foreach (var e in state.Events)
                {
                    var at = loop + e.NormalizedTime;
                    if (at > before && at <= after && layer.State == state) gameObject.SendMessage(e.Method, e.Argument);
                }
        }
    }
}
