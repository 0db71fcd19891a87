// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: the parts scripts are made of.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);

        /// <summary>Advances what the component plays (animator, audio) by one frame.</summary>
        internal virtual void Tick()
        {
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        /// <summary>Toggling on an active object sends OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (this is MonoBehaviour m && go.activeInHierarchy)
                {
                    if (value)
                    {
                        Runtime.Wake(m);
                    }
                    else
                    {
                        Runtime.Sleep(m, false);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => on && go.activeInHierarchy;
    }

    /// <summary>
    /// No StopAllCoroutines, InvokeRepeating or IsInvoking here, which Unity's MonoBehaviour has.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCo(this, routine, null);

        /// <summary>
        /// The named method is called with no argument, and there is no StartCoroutine(methodName,
        /// value) overload as Unity has for passing one.
        /// </summary>
        public Coroutine StartCoroutine(string methodName) =>
            Runtime.StartCo(this, (IEnumerator)Runtime.FindMethod(GetType(), methodName).Invoke(this, null), methodName);

        /// <summary>Stops only the coroutines started with StartCoroutine(methodName).</summary>
        public void StopCoroutine(string methodName) => Runtime.StopCos(c => ReferenceEquals(c.owner, this) && c.name == methodName);
        public void StopCoroutine(Coroutine routine) => Runtime.StopCos(c => ReferenceEquals(c, routine));

        /// <summary>Calls the named method after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Runtime.invokes.Add(new Runtime.Call(this, methodName, Time.t + time));
        public void CancelInvoke() => Runtime.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke(string methodName) => Runtime.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName);
    }
}
