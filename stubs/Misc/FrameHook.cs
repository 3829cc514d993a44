// Internal helper for the tween, timeline and input stand-ins (not a Unity API): a hook run at the start of
// every frame through PlayerLoop.OnFrame, registered again after a PlayerLoop.Reset, which drops it.
using System;
using UnityEngine;

namespace StandIns
{
    internal sealed class FrameHook
    {
        readonly Action _tick;
        readonly Action _forget;
        bool _registered;

        /// <param name="tick">Runs at the start of every frame.</param>
        /// <param name="forget">Drops the state of a run that a PlayerLoop.Reset has ended.</param>
        internal FrameHook(Action tick, Action forget)
        {
            _tick = tick;
            _forget = forget;
            PlayerLoop.Resetting += () =>
            {
                if (_registered) _forget();
                _registered = false;
            };
        }

        /// <summary>Makes sure the hook runs from the next frame on.</summary>
        internal void Ensure()
        {
            if (_registered) return;
            PlayerLoop.OnFrame(_tick);
            _registered = true;
        }
    }
}
