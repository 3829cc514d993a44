// Stand-in for Unity's scenes: SceneManager loads and unloads scenes by name from what the host (the
// example, or a test) says each scene holds; SceneBuilder plays the part of Unity's scene and prefab
// loading, filling each null serialized field of a Unity object type with a fresh object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
        public bool isLoaded { get { return SceneManager._loaded.Contains(name); } }
        internal bool isValid { get { return name != null; } }
        public bool IsValid() { return isValid; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        internal static readonly List<string> _loaded = new List<string>();
        static readonly List<Action> _pending = new List<Action>();
        static string _building;

        /// <summary>Says what a scene holds: the action builds its root objects. Called by the host.</summary>
        public static void Define(string name, Action build) { _scenes[name] = build; }

        internal static Scene BuildingScene { get { return new Scene(_building ?? _loaded.FirstOrDefault() ?? "Untitled"); } }

        public static int sceneCount { get { return _loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(_loaded[index]); }
        public static Scene GetActiveScene() { return new Scene(_loaded.FirstOrDefault()); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!_scenes.TryGetValue(sceneName, out var build)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: the host has not defined it.");
            if (mode == LoadSceneMode.Single) foreach (var s in _loaded.ToList()) Unload(s);
            _loaded.Add(sceneName);
            var previous = _building;
            _building = sceneName;
            try { build(); }
            finally { _building = previous; }
            Debug.Log("Scene loaded: " + sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            _pending.Add(() => { LoadScene(sceneName, mode); op.Complete(); });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            _pending.Add(() => { Unload(sceneName); op.Complete(); });
            return op;
        }

        static void Unload(string sceneName)
        {
            foreach (var g in PlayerLoop.AllObjects.Where(g => g.scene.name == sceneName)) PlayerLoop.DestroyNow(g);
            _loaded.Remove(sceneName);
            Debug.Log("Scene unloaded: " + sceneName);
        }

        internal static void EndOfFrame()
        {
            var now = _pending.ToList();
            _pending.Clear();
            foreach (var a in now) a();
        }

        internal static void Reset()
        {
            _loaded.Clear();
            _pending.Clear();
            _scenes.Clear();
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Builds scene objects and prefabs as Unity loads them: serialized fields that the scene would fill
    /// get fresh objects before Awake runs. Not part of Unity's API; the host calls it.
    /// </summary>
    public static class SceneBuilder
    {
        const int MaxDepth = 8;

        /// <summary>The component that a prefab field's object carries, by the field's name (the host's table).</summary>
        public static readonly Dictionary<string, Type> PrefabComponents = new Dictionary<string, Type>();

        /// <summary>Creates an active root object carrying T, its serialized fields filled, then wakes it.</summary>
        public static T Create<T>(string name, Action<T> setup = null) where T : Component
        {
            var go = new GameObject(name, true);
            var c = (T)go.AddInternal(typeof(T));
            setup?.Invoke(c);
            Wire(go, 0);
            go.scene = SceneManagement.SceneManager.BuildingScene;
            PlayerLoop.Register(go);
            go.Activate();
            return c;
        }

        /// <summary>The serialized fields of a type: public or [SerializeField], not static or [NonSerialized].</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && !f.Name.Contains("<"))
                        yield return f;
        }

        static void Wire(GameObject go, int depth)
        {
            foreach (var c in go._components.Skip(1).ToList())
                foreach (var f in SerializedFields(c.GetType()))
                    Fill(c, f, depth);
        }

        static void Fill(Component owner, FieldInfo f, int depth)
        {
            var value = f.GetValue(owner);
            var type = f.FieldType;
            if (value is Object o ? o != null : value != null) return;
            if (type == typeof(string))
            {
                // Names of animator states, triggers and text keys are scene data: each is its field's name.
                f.SetValue(owner, f.Name.TrimStart('_'));
                return;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (depth >= MaxDepth || type.IsAbstract) return;
                var prefab = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                var existing = prefab || typeof(Transform).IsAssignableFrom(type) ? null : FindUp(owner.transform, type);
                if (existing != null)
                {
                    f.SetValue(owner, existing);
                    return;
                }
                if (prefab)
                {
                    f.SetValue(owner, Prefab(type, f.Name, depth + 1));
                    return;
                }
                var child = new GameObject(f.Name, true);
                child.transform.SetParent(owner.transform, false);
                f.SetValue(owner, Attach(child, type == typeof(GameObject) ? null : type));
                Wire(child, depth + 1);
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return;
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = f.Name;
                f.SetValue(owner, asset);
            }
            else if (!type.IsAbstract && !type.IsInterface && type != typeof(string) && (type.IsArray || typeof(IList).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute))) && !type.IsValueType)
            {
                f.SetValue(owner, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }
        }

        /// <summary>
        /// A prefab: an asset object that no scene holds, carrying the component of its type, or the
        /// one that the host's table names for it; its own fields are filled too.
        /// </summary>
        internal static Object Prefab(Type type, string name, int depth)
        {
            var go = new GameObject(name, true) { _isAsset = true };
            var componentType = type != typeof(GameObject) ? type : PrefabComponents.TryGetValue(name, out var pt) ? pt : null;
            var made = Attach(go, componentType);
            Wire(go, depth);
            return type == typeof(GameObject) ? go : made;
        }

        static Object Attach(GameObject go, Type componentType)
        {
            if (componentType == null || componentType.IsAbstract) return go;
            return typeof(Transform).IsAssignableFrom(componentType) ? go.transform : go.AddInternal(componentType);
        }

        /// <summary>An object that the scene already holds above the owner: a reference back up, not a new one.</summary>
        static Component FindUp(Transform from, Type type)
        {
            for (var t = from; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }
}
