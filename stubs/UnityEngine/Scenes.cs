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
        internal bool isValid { get { return name != null; } }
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

        /// <summary>
        /// The component that a prefab carries (the host's table): for a prefab field, by "owner object name.field
        /// name", else by the field's name; for a prefab in Resources, by its path, else by its folder.
        /// </summary>
        public static readonly Dictionary<string, Type> PrefabComponents = new Dictionary<string, Type>();

        static readonly Dictionary<Type, Action<Component>> _data = new Dictionary<Type, Action<Component>>();

        /// <summary>
        /// The scene's data for every component of type T that the builder makes (list sizes, numbers): the
        /// host's table. It runs before the component's fields are filled.
        /// </summary>
        public static void Data<T>(Action<T> setup) where T : Component
        {
            _data[typeof(T)] = c => setup((T)c);
        }

        static readonly HashSet<string> _empty = new HashSet<string>();

        /// <summary>A reference that the scene leaves empty, because the code sets it at run time.</summary>
        public static void Empty<T>(string field)
        {
            _empty.Add(typeof(T).Name + "." + field);
        }

        /// <summary>Creates an active root object carrying T, its serialized fields filled, then wakes it.</summary>
        public static T Create<T>(string name, Action<T> setup = null) where T : Component
        {
            var go = new GameObject(name, true);
            var c = (T)Attach(go, typeof(T));
            setup?.Invoke(c);
            Wire(go, 0);
            go.scene = SceneManagement.SceneManager.BuildingScene;
            PlayerLoop.Register(go);
            go.Activate();
            return c;
        }

        /// <summary>Adds T to an object that the scene holds already (one of its several components), its serialized fields filled.</summary>
        public static T Add<T>(GameObject go) where T : Component
        {
            var c = (T)Attach(go, typeof(T));
            Wire(c, c.transform, "", 0);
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
                Wire(c, c.transform, "", depth);
        }

        /// <summary>
        /// Fills the fields of a component, or of a serializable value inside one (its objects go under the
        /// component, named "field.subfield" or "field[i].subfield").
        /// </summary>
        static void Wire(object target, Transform under, string prefix, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                Fill(target, under, prefix, f, depth);
                var value = f.GetValue(target);
                if (value == null || value is Object || value is string || depth >= MaxDepth) continue;
                if (value is IList list && !(value is Array a && a.GetType().GetElementType().IsValueType))
                {
                    var elementType = value is Array ? value.GetType().GetElementType() : value.GetType().IsGenericType ? value.GetType().GetGenericArguments()[0] : typeof(object);
                    for (var i = 0; i < list.Count; i++)
                    {
                        var itemName = prefix + f.Name + "[" + i + "]";
                        if (list[i] == null && (elementType == typeof(GameObject) || typeof(Component).IsAssignableFrom(elementType)) && !elementType.IsAbstract)
                        {
                            // A slot that the scene fills: a fresh child object, as for a field.
                            list[i] = Child(under, itemName, elementType, depth);
                        }
                        else if (list[i] != null && IsSerializableClass(list[i].GetType())) Wire(list[i], under, itemName + ".", depth + 1);
                    }
                }
                else if (IsSerializableClass(value.GetType()))
                {
                    Wire(value, under, prefix + f.Name + ".", depth + 1);
                }
            }
        }

        static bool IsSerializableClass(Type type)
        {
            return !type.IsValueType && type.IsDefined(typeof(SerializableAttribute)) && !typeof(Object).IsAssignableFrom(type) && !typeof(Events.UnityEventBase).IsAssignableFrom(type);
        }

        static void Fill(object owner, Transform under, string prefix, FieldInfo f, int depth)
        {
            var value = f.GetValue(owner);
            var type = f.FieldType;
            var name = prefix + f.Name;
            if (value is Object o ? o != null : value != null) return;
            if (_empty.Contains(f.DeclaringType.Name + "." + f.Name)) return;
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
                var existing = prefab || typeof(Transform).IsAssignableFrom(type) ? null : FindUp(under, type);
                if (existing != null)
                {
                    f.SetValue(owner, existing);
                    return;
                }
                if (prefab)
                {
                    var qualified = under.gameObject.name + "." + name;
                    f.SetValue(owner, Prefab(type, PrefabComponents.ContainsKey(qualified) ? qualified : name, depth + 1));
                    return;
                }
                f.SetValue(owner, Child(under, name, type, depth));
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return;
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                f.SetValue(owner, asset);
            }
            else if (!type.IsAbstract && !type.IsInterface && (type.IsArray || typeof(IList).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute))) && !type.IsValueType
                && !typeof(IDictionary).IsAssignableFrom(type)) // Unity does not serialize dictionaries
            {
                f.SetValue(owner, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }
        }

        /// <summary>
        /// A prefab: an asset object that no scene holds, carrying the component of its type, or the
        /// one that the host's table names for it; its own fields are filled too.
        /// </summary>
        internal static Object Prefab(Type type, string key, int depth)
        {
            var name = key.Substring(Math.Max(key.LastIndexOf('/'), key.LastIndexOf('.')) + 1);
            var go = new GameObject(name, true) { _isAsset = true };
            var folder = key.Contains("/") ? key.Substring(0, key.LastIndexOf('/')) : key;
            var componentType = type != typeof(GameObject) && !type.IsAbstract ? type
                : PrefabComponents.TryGetValue(key, out var pt) || PrefabComponents.TryGetValue(folder, out pt) ? pt : null;
            var made = Attach(go, componentType);
            Wire(go, depth);
            return type == typeof(GameObject) ? go : made;
        }

        /// <summary>A child object named after its field, carrying the field's component, its own fields filled.</summary>
        static Object Child(Transform under, string name, Type type, int depth)
        {
            var child = new GameObject(name, true);
            child.transform.SetParent(under, false);
            var made = Attach(child, type == typeof(GameObject) ? null : type);
            Wire(child, depth + 1);
            return made;
        }

        /// <summary>Adds the component and the scene's data for it.</summary>
        static Object Attach(GameObject go, Type componentType)
        {
            if (componentType == null || componentType.IsAbstract) return go;
            if (typeof(Transform).IsAssignableFrom(componentType)) return go.transform;
            var c = go.AddInternal(componentType);
            for (var t = componentType; t != null && t != typeof(Component); t = t.BaseType)
                if (_data.TryGetValue(t, out var setup)) setup(c);
            return c;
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
