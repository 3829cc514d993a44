// Stand-in for Stan's Assets common code (SA.Common): the Singleton<T> behaviour pattern, IdFactory
// and the SA_StatusBar status text.
using StandIns.Services;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>One live T, made on first use on an object that outlives scene loads.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = KeptObjects.FindOrCreate<T>();
                return _instance;
            }
        }

        public static bool HasInstance { get { return _instance != null; } }
    }
}

namespace SA.Common.Util
{
    public static class IdFactory
    {
        const string Key = "SA.Common.Util.IdFactory_Key";

        /// <summary>A new id on each call, kept in PlayerPrefs so ids stay unique across runs.</summary>
        public static int NextId
        {
            get
            {
                var id = PlayerPrefs.GetInt(Key, 0) + 1;
                PlayerPrefs.SetInt(Key, id);
                return id;
            }
        }
    }
}

/// <summary>The plug-in's on-screen status line; here only its text is kept.</summary>
public static class SA_StatusBar
{
    public static string text { get; set; } = string.Empty;
}
