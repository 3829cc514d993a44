// Internal helpers shared by the service and plug-in stand-ins: objects kept across scene loads and
// callbacks delivered at the next frame.
using System;
using System.Collections;
using UnityEngine;

namespace StandIns.Services
{
    internal static class KeptObjects
    {
        /// <summary>Finds the live T, or makes one on a new object that outlives scene loads (until PlayerLoop.Reset).</summary>
        internal static T FindOrCreate<T>() where T : MonoBehaviour
        {
            var found = UnityEngine.Object.FindObjectOfType<T>();
            if (found != null) return found;
            var go = new GameObject(typeof(T).Name);
            Keep(go);
            return go.AddComponent<T>();
        }

        static void Keep(GameObject go)
        {
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
    }

    /// <summary>Runs callbacks at the next frame, for the stand-ins that have no behaviour of their own.</summary>
    internal sealed class NextFrame : MonoBehaviour
    {
        static NextFrame _runner;

        /// <summary>Returns the runner that holds the callback: it reads as null once a reset has dropped it.</summary>
        internal static NextFrame Run(Action action)
        {
            if (_runner == null) _runner = KeptObjects.FindOrCreate<NextFrame>();
            _runner.StartCoroutine(Later(action));
            return _runner;
        }

        static IEnumerator Later(Action action)
        {
            yield return null;
            action();
        }
    }
}
