// Internal helper for the animator and audio stand-ins (not a Unity API): moves the objects that play in time on at the start of every frame, through PlayerLoop.OnFrame.
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace UnityEngine
{
    internal interface IMediaClock
    {
        /// <summary>Moves on by one frame; false when the object no longer needs the clock.</summary>
        bool Tick();
    }

    internal static class MediaClock
    {
        static readonly List<IMediaClock> _items = new List<IMediaClock>();
        static readonly HashSet<IMediaClock> _known = new HashSet<IMediaClock>(ReferenceEqualityComparer.Instance);
        static readonly FrameHook _hook = new FrameHook(TickAll, Forget);

        /// <summary>Ticks the item every frame from the next one on (the clock registers again after a PlayerLoop.Reset).</summary>
        internal static void Track(IMediaClock item)
        {
            _hook.Ensure();
            if (_known.Add(item)) _items.Add(item);
        }

        static void Forget()
        {
            _items.Clear();
            _known.Clear();
        }

        static void TickAll()
        {
            foreach (var item in _items.ToList())
            {
                if (item.Tick()) continue;
                var index = _items.FindIndex(x => ReferenceEquals(x, item));
                if (index >= 0) _items.RemoveAt(index);
                _known.Remove(item);
            }
        }
    }
}
