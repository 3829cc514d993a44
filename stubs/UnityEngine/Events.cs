// Stand-in for UnityEngine.Events: UnityEvent and UnityAction, as the game's code adds, removes and
// invokes listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        protected List<Delegate> _listeners = new List<Delegate>();


        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy._listeners = _listeners.ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction l in _listeners.ToList()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in _listeners.ToList()) l(arg0); }
    }
}
