// Stand-in for the Unity engine (GameObject, Component, Behaviour): components, activity, lookups by
// name, path, tag and type (interfaces too). Not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool isActive = true;
        Transform tr;

        /// <summary>
        /// Any string can be assigned as a tag in this stub, unlike Unity, which throws when the
        /// tag is not defined in its tag manager.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here, while Unity rejects layers outside 0 to 31 with an
        /// error.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null, true) { }
        public GameObject(string name, params Type[] types) : this(name, null, true)
        {
            foreach (var t in types) AddComponent(t);
        }

        internal GameObject(string name, Transform parent, bool active)
        {
            this.name = name;
            isActive = active;
            tr = new Transform();
            Attach(tr);
            Engine.Register(this);
            if (parent != null) tr.SetParent(parent);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return isActive; } }
        public bool activeInHierarchy { get { return isActive && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        // Awake (and OnEnable, if Awake left the object active) once it is active, as Unity does at AddComponent.
        internal void Wake(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.awoken || c.destroyed || !activeInHierarchy) return;
            b.awoken = true;
            Engine.Send(b, "Awake");
            if (b.enabledField && !b.destroyed && activeInHierarchy) { b.enabledCalled = true; Engine.Send(b, "OnEnable"); }
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Wake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(type, includeInactive, list);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        void Collect(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents(type));
            foreach (var child in tr.children) if (!child.destroyed) child.gameObject.Collect(type, includeInactive, list);
        }

        public void SetActive(bool value)
        {
            if (isActive == value) return;
            bool before = activeInHierarchy;
            isActive = value;
            if (before != activeInHierarchy) Propagate(activeInHierarchy);
        }
        public void SetActiveRecursively(bool value)
        {
            SetActive(value);
            foreach (var child in tr.children.ToList()) child.gameObject.SetActiveRecursively(value);
        }

        internal void Propagate(bool nowActive)
        {
            foreach (var c in components.ToList())
            {
                var b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                if (nowActive)
                {
                    if (!b.awoken) Wake(b);
                    else if (b.enabledField && !b.enabledCalled) { b.enabledCalled = true; Engine.Send(b, "OnEnable"); }
                }
                else if (b.enabledCalled) { b.enabledCalled = false; Engine.Send(b, "OnDisable"); }
            }
            foreach (var child in tr.children.ToList())
                if (child.gameObject.activeSelf && !child.destroyed) child.gameObject.Propagate(nowActive);
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToList()) if (c is MonoBehaviour m) Engine.Send(m, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rooted || t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing here, giving null (or an empty
            // array below), unlike Unity, which throws for an undefined tag.
            return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken, started, enabledCalled;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (!awoken || go == null || !go.activeInHierarchy) return;
                if (value && !enabledCalled) { enabledCalled = true; Engine.Send(this, "OnEnable"); }
                else if (!value && enabledCalled) { enabledCalled = false; Engine.Send(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled { get { return enabledField && go != null && go.activeInHierarchy; } }
    }
}
