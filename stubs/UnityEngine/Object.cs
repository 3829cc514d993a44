// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, ScriptableObject): names, parents and children, active flags, components,
// Instantiate as a deep copy and Destroy at the end of the frame. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        internal bool _destroyed;

        public string name { get; set; }

        public int GetInstanceID() { return _id; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x._destroyed, yNull = y is null || y._destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && _destroyed; }

        public override int GetHashCode() { return _id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

        /// <summary>
        /// worldPositionStays is ignored here. In Unity, true keeps the copy's world position under
        /// its new parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)Clone(original, parent);
            var t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static Object Instantiate(Object original) { return Clone(original, null); }

        static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var asset = original.ShallowCopy();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            var copy = go.CloneTree(map);
            copy.name = go.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>().ToList()) Remap(c, map);
            copy.scene = SceneManagement.SceneManager.BuildingScene;
            copy.transform.SetParent(parent, false);
            return map[original];
        }

        /// <summary>References inside a copy point into the copy; events and lists get their own instance.</summary>
        internal static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (var type = target.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(target);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(target, mapped);
                    else if (value is Events.UnityEventBase e) f.SetValue(target, e.Copy());
                    else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copy = (Array)array.Clone();
                        for (var i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object item && map.TryGetValue(item, out var m)) copy.SetValue(m, i);
                        f.SetValue(target, copy);
                    }
                    else if (value is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var item in list) copy.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item);
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            // The delay t is ignored and the object goes at the end of the current frame, whereas
            // Unity waits t seconds.
            if (obj != null) PlayerLoop.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null) PlayerLoop.DestroyNow(obj);
        }

        /// <summary>The object moves to the "DontDestroyOnLoad" scene, which no scene load unloads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.scene = new SceneManagement.Scene("DontDestroyOnLoad");
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        /// <summary>Every active component of type T in the loaded scenes.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are gathered, so FindObjectsOfType<GameObject>() returns an empty
            // array here, unlike Unity.
            return PlayerLoop.AllObjects.SelectMany(g => g.GetComponentsInChildren<Component>()).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type);
            so.name = type.Name;
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        bool _activeSelf = true;
        internal bool _isAsset;
        internal SceneManagement.Scene scene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool detached)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, whereas a plain GameObject in Unity has
            // a Transform.
            AddInternal(typeof(RectTransform));
            if (!detached)
            {
                scene = SceneManagement.SceneManager.BuildingScene;
                PlayerLoop.Register(this);
            }
        }

        public Transform transform { get { return (Transform)_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (_isAsset || _destroyed || !_activeSelf) return false;
                var p = transform.parent;
                return p == null ? PlayerLoop.IsRegistered(this) : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var before = AllBehaviours(true).Where(b => b.isActiveAndEnabled).ToList();
            _activeSelf = value;
            if (value) Activate();
            else foreach (var b in before) b.CallDisable();
        }

        /// <summary>Wakes and enables every behaviour of this tree that has become active.</summary>
        internal void Activate()
        {
            foreach (var b in AllBehaviours(true).ToList())
            {
                if (!b.gameObject.activeInHierarchy) continue;
                b.CallAwake();
                if (b.enabled) b.CallEnable();
            }
        }

        internal IEnumerable<MonoBehaviour> AllBehaviours(bool includeInactive)
        {
            return transform.SelfAndDescendants(includeInactive).SelectMany(t => t.gameObject._components.OfType<MonoBehaviour>());
        }

        internal Component AddInternal(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            _components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = AddInternal(type);
            if (c is MonoBehaviour b && activeInHierarchy)
            {
                b.CallAwake();
                b.CallEnable();
            }
            return c;
        }

        public T GetComponent<T>() { return _components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return _components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return _components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value)
        {
            foreach (var b in _components.OfType<MonoBehaviour>().ToList())
            {
                var m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A method that no behaviour has is skipped silently here, whereas Unity's default
                // SendMessage logs an error when there is no receiver.
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        public static GameObject Find(string name)
        {
            return PlayerLoop.AllObjects.SelectMany(g => g.transform.SelfAndDescendants(false))
                .Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, true) { tag = tag, layer = layer, _activeSelf = _activeSelf };
            map[this] = copy;
            transform.CopyTo(copy.transform);
            map[transform] = copy.transform;
            foreach (var c in _components.Skip(1))
            {
                var cc = (Component)c.ShallowCopy();
                cc.gameObject = copy;
                cc.ResetState();
                copy._components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in transform._children.ToList())
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal virtual void ResetState() { }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return transform.SelfAndDescendants(includeInactive).SelectMany(t => t.gameObject._components.OfType<T>()).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return transform.SelfAndDescendants(includeInactive).SelectMany(t => t.gameObject._components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                var was = isActiveAndEnabled;
                _enabled = value;
                if (this is MonoBehaviour b && gameObject.activeInHierarchy)
                {
                    if (value) { b.CallAwake(); b.CallEnable(); }
                    else if (was) b.CallDisable();
                }
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && !_destroyed && gameObject.activeInHierarchy; } }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> _children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// World position adds only the parent's position and ignores its rotation and scale, and
        /// rotation returns only the local rotation. Unity composes the whole parent chain for
        /// both.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        /// <summary>
        /// These return the fixed world axes whatever the rotation, whereas Unity rotates them with
        /// the transform.
        /// </summary>
        public Vector3 right { get { return Vector3.right; } }
        public Vector3 up { get { return Vector3.up; } }
        public Vector3 forward { get { return Vector3.forward; } }
        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public int childCount { get { return _children.Count; } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Transform GetChild(int index) { return _children[index]; }
        /// <summary>
        /// A root transform reports index 0 here and ignores SetSiblingIndex, whereas Unity orders
        /// root transforms among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent._children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Math.Clamp(index, 0, _parent._children.Count), this);
        }


        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>
        /// worldPositionStays is ignored, because localPosition is kept either way. The world
        /// position therefore moves with the new parent, which Unity avoids when the flag is true.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (_parent == parent && !(parent is null)) return;
            var wasActive = gameObject.activeInHierarchy;
            var before = wasActive ? gameObject.AllBehaviours(false).Where(b => b.isActiveAndEnabled).ToList() : null;
            _parent?._children.Remove(this);
            _parent = parent;
            if (parent != null)
            {
                parent._children.Add(this);
                PlayerLoop.Unregister(gameObject);
                gameObject.scene = parent.gameObject.scene;
            }
            else if (!gameObject._isAsset && !PlayerLoop.IsRegistered(gameObject) && !gameObject._destroyed && gameObject.scene.isValid)
            {
                PlayerLoop.Register(gameObject);
            }
            if (!wasActive && gameObject.activeInHierarchy) gameObject.Activate();
            else if (wasActive && !gameObject.activeInHierarchy) foreach (var b in before) b.CallDisable();
        }

        public Transform Find(string n)
        {
            foreach (var part in n.Split('/'))
            {
                var found = _children.FirstOrDefault(c => c.name == part || c.gameObject.name == part);
                if (found == null) return null;
                if (part == n) return found;
                return found.Find(n.Substring(part.Length + 1));
            }
            return null;
        }

        /// <summary>
        /// Only the position is subtracted here, ignoring rotation and scale, unlike Unity.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }
        public void Translate(Vector3 v) { localPosition += v; }

        public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

        internal IEnumerable<Transform> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeSelf) yield break;
            yield return this;
            foreach (var c in _children.ToList())
                foreach (var d in c.SelfAndDescendants(includeInactive))
                    yield return d;
        }

        internal virtual void CopyTo(Transform t)
        {
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
        }
    }
}
