// Stand-in for Unity's UnityEngine.Object/GameObject/Component/Behaviour (engine not rebuilt): scene objects, null semantics, components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal bool destroyed;
        internal int id = ++nextId;
        string _name;

        public string name
        {
            get { return this is Component c && (object)c.go != null ? c.go.name : _name; }
            set { if (this is Component c && (object)c.go != null) c.go.name = value; else _name = value; }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return id; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (an) return b.destroyed;
            if (bn) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if ((object)obj != null) EngineHost.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (go != null) go.transform.root.gameObject.ddol = true;
        }

        public static Object Instantiate(Object original) { return EngineHost.Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, Tuple.Create(position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        /// <summary>
        /// Only components of active objects are searched, so asking for GameObject gives an empty
        /// array here, while Unity returns the active GameObjects themselves.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>().ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool self = true, prefab, ddol;
        string _tag = "Untagged";

        internal GameObject(string name, bool bare) { this.name = name; EngineHost.objects.Add(this); }
        public GameObject(string name) : this(name, true) { AddComponent(typeof(Transform)); }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get { return _tag; } set { _tag = value; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!self || destroyed) return false;
                var p = comps.Count > 0 ? transform.parentT : null;
                return p == null ? !prefab : p.go.activeInHierarchy;
            }
        }
        public bool CompareTag(string t) { return _tag == t; }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) EngineHost.ActiveChanged(this, !was);
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (comps.Count == 0) { var t0 = (Transform)Activator.CreateInstance(type, true); t0.go = this; comps.Add(t0); return t0; }
                if (type == typeof(RectTransform)) return EnsureRect();
                return transform;
            }
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas)) EnsureRect();
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) EngineHost.Wake(mb);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal RectTransform EnsureRect()
        {
            if (transform is RectTransform rt) return rt;
            var old = transform;
            rt = new RectTransform { go = this };
            rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
            rt.parentT = old.parentT; rt.children = old.children;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            foreach (var ch in rt.children) ch.parentT = rt;
            old.destroyed = true;
            comps[0] = rt;
            return rt;
        }

        public Component GetComponent(Type type) { return comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToList())
                foreach (var g in ch.go.Tree(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
                if (t.go.activeInHierarchy && t.go.GetComponent(typeof(T)) is T r) return r;
            return default(T);
        }
        /// <summary>
        /// Inactive parents are included here, unlike Unity, whose parameterless overload skips
        /// components on inactive GameObjects.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var l = new List<T>();
            for (var t = transform; t != null; t = t.parentT) l.AddRange(t.go.GetComponents<T>());
            return l.ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var mb in comps.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) EngineHost.Send(mb, methodName, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var g in EngineHost.objects.ToList())
            {
                if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                var t = g.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--) { t = t.parentT; if (t == null || t.go.name != parts[i]) break; }
                if (i < 0 && (!name.StartsWith("/") || t.parentT == null)) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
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
                _enabled = value;
                if (this is AudioSource a)
                {
                    if (!value) a.Stop();
                    else if (a.playOnAwake) a.Play();
                }
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && mb.awoken)
                {
                    if (value && !mb.live) { mb.live = true; EngineHost.Send(mb, "OnEnable"); }
                    else if (!value && mb.live) { mb.live = false; EngineHost.Send(mb, "OnDisable"); }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] internal class NoCloneAttribute : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    /// <summary>
    /// This is only a marker in this stub: AddComponent never checks it, while Unity refuses to add
    /// a second copy of such a component.
    /// </summary>
    public class DisallowMultipleComponent : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public static class Debug
    {
        static string S(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { EngineHost.Log(S(message)); }
        /// <summary>
        /// Warnings and errors become prefixed lines in the same log stream here, rather than
        /// entries of a separate log type as in Unity.
        /// </summary>
        public static void LogWarning(object message) { EngineHost.Log("Warning: " + S(message)); }
        public static void LogError(object message) { EngineHost.Log("Error: " + S(message)); }
        public static void LogException(Exception exception) { EngineHost.Log(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
    }
}
