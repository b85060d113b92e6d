// Stand-in for Unity's object model (Object, GameObject, Component, MonoBehaviour, Transform): no renderer, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model on plain lists. Objects register with Host when made, and
    /// activating, enabling and destroying send Awake, OnEnable, OnDisable and OnDestroy through
    /// Host. The == operator and the bool conversion treat a destroyed object as null, as Unity
    /// does.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == (object)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroy acts at once here, unlike Unity, which delays the destruction until the end of
        /// the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (Dead(o))
                return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    Destroy(c);
                go.transform.SetParent(null);
                Host.objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
                    Host.Send(c, "OnDisable");
                if (c.awoken)
                    Host.Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                Host.Forget(c);
            }
            o.destroyed = true;
        }

        /// <summary>
        /// Only GameObject originals work here, unlike Unity, which also clones from a component.
        /// Component copies are memberwise, so their references are not remapped to the new
        /// hierarchy as Unity remaps them.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original as GameObject, parent) as T;
        }

        static GameObject Clone(GameObject src, Transform parent)
        {
            GameObject copy = new GameObject(src.name);
            copy.active = false;
            copy.transform.SetParent(parent);
            copy.transform.position = src.transform.position;
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.rotation = src.transform.rotation;
            foreach (Component c in src.components.Where(c => !(c is Transform)))
                copy.Attach(c.Copy());
            foreach (Transform child in src.transform.children.ToArray())
                Clone(child.gameObject, copy.transform);
            copy.SetActive(src.activeSelf);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = (Transform)Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.objects.Add(this);
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was)
                Host.Activate(this, value);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            c.awoken = c.started = false;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type t)
        {
            Component c = Attach((Component)Activator.CreateInstance(t));
            if (activeInHierarchy && !Host.loading)
                Host.Wake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>() => components.OfType<T>().Concat(transform.parent?.gameObject.GetComponentsInParent<T>() ?? new T[0]).ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return components.OfType<T>().Concat(transform.children
                .Where(t => includeInactive || t.gameObject.activeSelf)
                .SelectMany(t => t.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal Component Copy() => (Component)MemberwiseClone();
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                if (awoken && gameObject.activeInHierarchy)
                    Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Host.Step(new Coroutine { owner = this, routine = routine });
        public void StopAllCoroutines() => Host.routines.RemoveAll(r => r.owner == this);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        /// <summary>
        /// position and localPosition are independent fields here, unlike Unity, where each follows
        /// from the other through the parent.
        /// </summary>
        public Vector3 position, localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
