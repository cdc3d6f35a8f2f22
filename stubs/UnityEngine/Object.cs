// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: the object
// model the game's scripts run on (names, fake null, destruction, instantiation, activation,
// components). The frame loop that calls the engine messages is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_name ?? ""; }
        internal virtual void SetName(string value) { m_name = value; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T t in Engine.LiveComponents<T>()) return t;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return new List<T>(Engine.LiveComponents<T>()).ToArray(); }

        /// <summary>Blank copy for non-component assets (materials); components go through Instantiate.</summary>
        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_asset;
        [NonSerialized] internal SceneData m_scene;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
        /// defined in the project is assigned.
        /// </summary>
        string m_tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components) : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            if (components == null) return;
            foreach (Type t in components)
                if (t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            if (register) Engine.AddRoot(this, Engine.s_active, false);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy); }
        }
        public string tag { get { return m_tag; } set { m_tag = value; } }
        public bool CompareTag(string t) { return m_tag == t; }

        internal GameObject Root { get { return m_transform.root.m_go; } }
        /// <summary>In a loaded scene, active in the hierarchy and not destroyed: its scripts run.</summary>
        internal bool IsLive { get { return !m_destroyed && !Root.m_asset && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool before = IsLive;
            m_activeSelf = value;
            if (before != IsLive) Engine.LiveChanged(this, !before);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (T t in EnumerateInChildren<T>(includeInactive)) return t;
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return new List<T>(EnumerateInChildren<T>(includeInactive)).ToArray();
        }
        /// <summary>This object is always searched; its children only when active, unless asked.</summary>
        internal IEnumerable<T> EnumerateInChildren<T>(bool includeInactive)
        {
            foreach (Component c in m_components.ToArray()) if (c is T t && !c.m_destroyed) yield return t;
            foreach (Transform child in m_transform.m_children.ToArray())
                if (includeInactive || child.m_go.m_activeSelf)
                    foreach (T t in child.m_go.EnumerateInChildren<T>(includeInactive)) yield return t;
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_go.activeInHierarchy) continue;
                T found = t.m_go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type req = ((RequireComponent)a).m_Type0;
                if (GetComponent(req) == null) AddComponent(req);
            }
            if (Engine.NeedsRectTransform(type)) EnsureRectTransform();
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            Serialization.InitDefaults(c);
            m_components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void EnsureRectTransform()
        {
            if (m_transform is RectTransform) return;
            RectTransform rt = new RectTransform();
            rt.m_go = this;
            rt.CopyLocal(m_transform);
            rt.m_parent = m_transform.m_parent;
            if (rt.m_parent != null) rt.m_parent.m_children[rt.m_parent.m_children.IndexOf(m_transform)] = rt;
            rt.m_children.AddRange(m_transform.m_children);
            foreach (Transform child in rt.m_children) child.m_parent = rt;
            m_components[m_components.IndexOf(m_transform)] = rt;
            m_transform = rt;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.AllLiveObjects()) if (go.name == name) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined simply gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllLiveObjects()) if (go.m_tag == tag) return go;
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed) Engine.CallMessage(mb, methodName, value);
        }
        public void BroadcastMessage(string methodName, object value)
        {
            foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true)) Engine.CallMessage(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_go;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.m_transform; } }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        internal override string GetName() { return m_go != null ? m_go.name : ""; }
        internal override void SetName(string value) { m_go.name = value; }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_go.GetComponent(type); }
        public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { m_go.SendMessage(methodName, value); }
        public bool CompareTag(string t) { return m_go.CompareTag(t); }

        /// <summary>Blank art for the component's own empty references (see SceneFile.Blanks).</summary>
        internal virtual void FillOwnBlanks() { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_go.IsLive; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_started, m_onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine, null); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, null, routine); }
        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }

    public class ScriptableObject : Object { }

    /// <summary>
    /// Only the one-type constructor exists here, so each attribute names a single required
    /// component; Unity's attribute also takes two or three types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
}
