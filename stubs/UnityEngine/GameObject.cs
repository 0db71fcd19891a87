// Stand-in for Unity's UnityEngine.GameObject: name, tag, active state, components, messages and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new List<Component>();
        [NonSerialized] internal bool self = true, asset, keep;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            Runtime.objects.Add(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Awake/OnEnable run when the object becomes active, OnDisable when it stops being active.</summary>
        public void SetActive(bool value)
        {
            if (self == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy)
            {
                Runtime.Activate(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in r.types)
                {
                    if (!t.IsAbstract && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy)
            {
                Runtime.Wake(m);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => comps.Where(type.IsInstanceOfType).ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (var child in transform.children.ToArray())
            {
                foreach (var g in child.gameObject.Tree(includeInactive))
                {
                    yield return g;
                }
            }
        }

        /// <summary>Components on this object and its descendants, this object's first.</summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(g => g.comps.Where(type.IsInstanceOfType)).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        /// <summary>
        /// Only active objects are searched, and there is no includeInactive overload as in Unity's
        /// GetComponentInChildren.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Calls the named method on every MonoBehaviour of this object, disabled ones too.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool found = false;
            foreach (var m in comps.OfType<MonoBehaviour>().ToArray())
            {
                found |= Runtime.Send(m, methodName, value);
            }
            if (!found)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        static IEnumerable<GameObject> Live => Runtime.objects.Where(g => g.activeInHierarchy).ToArray();
        /// <summary>
        /// The whole name is compared as it stands, so a name with '/' never matches here, while
        /// Unity treats it as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives null here, while Unity throws a UnityException for a tag
        /// that does not exist.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
    }
}
