// Stand-in for Unity's player loop: lifecycle messages, coroutines, Invoke, Destroy and Instantiate, frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal sealed class Call
        {
            internal readonly MonoBehaviour owner;
            internal readonly string name;
            internal readonly double at;
            internal readonly int stamp = serial;
            internal Call(MonoBehaviour owner, string name, double at) { this.owner = owner; this.name = name; this.at = at; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Coroutine> cos = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<(Object o, double at)> timed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const double Eps = 1e-6;
        static int serial, fixedSerial;
        static double fixedAcc;
        internal static string sceneToLoad;

        // ---- messages

        /// <summary>The method of that name on the class or its base classes, private ones included, most derived first.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var found))
            {
                for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(All).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Calls a message; an exception is logged as Unity does and the loop goes on.</summary>
        internal static bool Send(MonoBehaviour m, string name, object arg = null)
        {
            var mi = FindMethod(m.GetType(), name);
            if (mi == null)
            {
                return false;
            }
            try
            {
                var r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e)
                {
                    m.StartCoroutine(e);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
            return true;
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();

        static bool Runs(MonoBehaviour m) => !m.destroyed && m.enabled && m.go.activeInHierarchy;

        static void Broadcast(string name)
        {
            foreach (var m in Live())
            {
                if (m.started && Runs(m))
                {
                    Send(m, name);
                }
            }
        }

        // ---- lifecycle

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (!m.onEnabled && Runs(m))
            {
                m.onEnabled = true;
                Send(m, "OnEnable");
            }
        }

        internal static void Sleep(MonoBehaviour m, bool stopCoroutines)
        {
            if (m.onEnabled)
            {
                m.onEnabled = false;
                Send(m, "OnDisable");
            }
            if (stopCoroutines)
            {
                StopCos(c => ReferenceEquals(c.owner, m));
            }
        }

        /// <summary>Sends Awake/OnEnable (or OnDisable) through an object whose activeInHierarchy changed.</summary>
        internal static void Activate(GameObject go, bool on)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (go.activeInHierarchy != on)
                {
                    return;
                }
                if (c is MonoBehaviour m && !m.destroyed)
                {
                    if (on)
                    {
                        Wake(m);
                    }
                    else
                    {
                        Sleep(m, true);
                    }
                }
            }
            foreach (var t in go.transform.children.ToArray())
            {
                if (t.gameObject.self)
                {
                    Activate(t.gameObject, on);
                }
            }
        }

        static void StartPending()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (var m in Live())
                {
                    if (!m.started && m.awoken && Runs(m))
                    {
                        m.started = again = true;
                        Send(m, "Start");
                    }
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => new Object[] { g }.Concat(g.comps)).Where(type.IsInstanceOfType).ToArray();

        // ---- coroutines

        internal static Coroutine StartCo(MonoBehaviour m, IEnumerator routine, string name)
        {
            if (!m.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = m, routine = routine, name = name };
            cos.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the routine up to its next yield and records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.done = true;
                    cos.Remove(c);
                    foreach (var w in cos.ToArray())
                    {
                        if (w.wait == c)
                        {
                            Step(w);
                        }
                    }
                    return;
                }
                var wait = c.routine.Current;
                if (wait is IEnumerator inner)
                {
                    wait = StartCo(c.owner, inner, null);
                }
                if (wait is Coroutine d && d.done)
                {
                    continue;
                }
                c.wait = wait;
                c.stamp = wait is WaitForFixedUpdate ? fixedSerial : serial;
                c.until = Time.t + (wait is WaitForSeconds s ? s.seconds : 0f);
                return;
            }
        }

        internal static void StopCos(Predicate<Coroutine> which)
        {
            foreach (var c in cos.Where(c => which(c)).ToArray())
            {
                c.done = true;
                cos.Remove(c);
            }
        }

        /// <summary>Resumes the coroutines whose wait is over; fixed: those waiting for the end of a fixed step.</summary>
        static void Resume(bool fixedStep)
        {
            foreach (var c in cos.ToArray())
            {
                bool ready = fixedStep
                    ? c.wait is WaitForFixedUpdate && c.stamp < fixedSerial
                    : !(c.wait is WaitForFixedUpdate || c.wait is Coroutine) && c.stamp < serial && Time.t + Eps >= c.until
                      && (!(c.wait is AsyncOperation a) || a.isDone);
                if (ready && !c.done)
                {
                    Step(c);
                }
            }
        }

        // ---- destroy

        internal static void Destroy(Object o, float t)
        {
            if (!o)
            {
                return;
            }
            if (t > 0f)
            {
                timed.Add((o, Time.t + t));
            }
            else if (!doomed.Contains(o))
            {
                doomed.Add(o);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

        /// <summary>End of frame: OnDisable and OnDestroy, then the objects are gone.</summary>
        static void Reap()
        {
            foreach (var d in timed.Where(d => Time.t + Eps >= d.at).ToArray())
            {
                timed.Remove(d);
                Destroy(d.o, 0f);
            }
            for (int i = 0; i < doomed.Count; i++)
            {
                var o = doomed[i];
                // Destroying a Transform is silently skipped here; Unity refuses it and logs an
                // error.
                if (o.destroyed || o is Transform)
                {
                    continue;
                }
                if (o is Component c)
                {
                    if (c is MonoBehaviour m)
                    {
                        Sleep(m, true);
                        if (m.awoken)
                        {
                            Send(m, "OnDestroy");
                        }
                        invokes.RemoveAll(k => ReferenceEquals(k.owner, m));
                    }
                    c.go.comps.Remove(c);
                    c.destroyed = true;
                    continue;
                }
                if (!(o is GameObject g))
                {
                    o.destroyed = true;
                    continue;
                }
                var tree = Tree(g).ToArray();
                var scripts = tree.SelectMany(n => n.comps.OfType<MonoBehaviour>()).ToArray();
                foreach (var m in scripts)
                {
                    Sleep(m, true);
                }
                foreach (var m in scripts.Where(m => m.awoken))
                {
                    Send(m, "OnDestroy");
                }
                g.transform.up_?.children.Remove(g.transform);
                foreach (var n in tree)
                {
                    objects.Remove(n);
                    n.destroyed = true;
                    foreach (var k in n.comps)
                    {
                        k.destroyed = true;
                        invokes.RemoveAll(v => ReferenceEquals(v.owner, k));
                    }
                }
            }
            doomed.Clear();
            StopCos(c => c.owner.destroyed);
        }

        // ---- instantiate

        /// <summary>Copies a GameObject (with its children and components) or another object; references inside the copied hierarchy point to the copy.</summary>
        internal static Object Clone(Object original)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                return original.CloneMembers();
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = Copy(src, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            root.SetActive(src.self);
            return map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag };
            g.self = map.Count > 0 && src.self;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.comps.Skip(1))
            {
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                k.go = g;
                g.comps.Add(k);
                map[c] = k;
            }
            foreach (var child in src.transform.children)
            {
                var t = Copy(child.gameObject, map).transform;
                t.up_ = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }

        /// <summary>Copies the fields Unity would serialize: all of an engine type's, a script's public or [SerializeField] ones.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral
                        || !engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        static bool Plain(Type t) => t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(t);

        static bool Serialized(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Plain(t)
            || t.IsArray && Serialized(t.GetElementType())
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out var r) ? r : o;
                case Array a:
                    var n = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++)
                    {
                        n.SetValue(CloneValue(a.GetValue(i), map), i);
                    }
                    return n;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l)
                    {
                        list.Add(CloneValue(e, map));
                    }
                    return list;
            }
            if (v == null || !Plain(v.GetType()))
            {
                return v;
            }
            var copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map);
            return copy;
        }

        // ---- the frame

        internal static void Frame()
        {
            Time.frameCount++;
            Time.udt = Time.Frame;
            Time.dt = Time.Frame * Time.timeScale;
            Time.t += Time.dt;
            Time.ut += Time.udt;
            Input.NextFrame();
            StartPending();
            fixedAcc += Time.dt;
            while (Time.fixedDeltaTime > 0f && fixedAcc + Eps >= Time.fixedDeltaTime)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.ft += Time.fixedDeltaTime;
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Physics2D.Step();
                fixedSerial++;
                Resume(true);
                Time.inFixed = false;
            }
            serial++;
            // No LateUpdate is sent in this loop, unlike Unity, which calls it on enabled scripts
            // after Update each frame.
            Broadcast("Update");
            Resume(false);
            foreach (var call in invokes.ToArray())
            {
                if (call.stamp < serial && Time.t + Eps >= call.at && invokes.Remove(call) && call.owner && !Send(call.owner, call.name))
                {
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.name + " couldn't be called.");
                }
            }
            foreach (var g in objects.Where(g => g.activeInHierarchy).ToArray())
            {
                foreach (var c in g.comps.ToArray())
                {
                    c.Tick();
                }
            }
            GUI.entries.Clear();
            // OnGUI is sent once per frame here; Unity calls it several times per frame, at least
            // once for layout and once for repaint.
            Broadcast("OnGUI");
            Reap();
            if (sceneToLoad != null)
            {
                foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToArray())
                {
                    Destroy(g, 0f);
                }
                Reap();
                // Only the active scene name changes: no objects of the new scene are created,
                // whereas Unity loads that scene's contents.
                SceneManagement.SceneManager.active = sceneToLoad;
                sceneToLoad = null;
            }
        }

        /// <summary>OnApplicationQuit to all, every object destroyed, and the loop back to its start.</summary>
        internal static void EndScene()
        {
            foreach (var m in Live())
            {
                Send(m, "OnApplicationQuit");
            }
            // OnDestroy may make new objects (a tween runner, a singleton): those go too.
            for (int i = 0; i < 10 && objects.Count > 0; i++)
            {
                foreach (var g in objects.Where(g => g.transform.parent == null).ToArray())
                {
                    Destroy(g, 0f);
                }
                Reap();
            }
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.comps.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            doomed.Clear();
            cos.Clear();
            invokes.Clear();
            timed.Clear();
            sceneToLoad = null;
            serial = fixedSerial = 0;
            fixedAcc = Time.t = Time.ut = Time.ft = 0;
            Time.dt = Time.udt = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Input.pending.Clear();
            Resources.assets.Clear();
            GUI.entries.Clear();
            GUI.color = Color.white;
            Physics2D.contacts.Clear();
            Random.Reseed(0);
        }
    }
}
