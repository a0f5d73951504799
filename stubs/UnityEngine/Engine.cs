// Stands in for the engine's player loop: life cycle, frames, coroutines, messages, copies, triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        // Every game object (scene, kept and templates), in creation order.
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static Dictionary<int, Action> levels = new Dictionary<int, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static Dictionary<(long, long), (Collider, Collider)> touching = new Dictionary<(long, long), (Collider, Collider)>();
        internal static double time;
        internal static float timeScale = 1;
        internal static int frame;
        internal static int pendingLevel = -1;
        internal static AsyncOperation pendingOp;
        internal static bool quitting;

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<(Type, string, int), MethodInfo> callCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // --- event methods ---

        // The methods of that name in the most-derived class that declares one.
        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                found = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    found = Array.FindAll(t.GetMethods(Declared), m => m.Name == name);
                    if (found.Length > 0)
                    {
                        break;
                    }
                }
                methodCache[(type, name)] = found;
            }
            return found;
        }

        // Calls an event method that takes these arguments; an exception is printed.
        internal static object Call(Component c, string name, params object[] args)
        {
            var key = (c.GetType(), name, args.Length);
            if (!callCache.TryGetValue(key, out MethodInfo m))
            {
                m = Array.Find(Methods(c.GetType(), name), x => x.GetParameters().Length == args.Length);
                callCache[key] = m;
            }
            return m == null ? null : Invoke(c, m, args);
        }

        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, c.GetType().Name + "." + m.Name);
            }
            catch (ArgumentException e)
            {
                Report(e, c.GetType().Name + "." + m.Name);
            }
            return null;
        }

        static void Report(Exception e, string where)
        {
            // An exception from an event method or coroutine is printed to standard output as one
            // line, with only its first stack frame. Unity logs it to its console with the full
            // stack trace.
            string at = e.StackTrace == null ? where : e.StackTrace.Split('\n')[0].Trim();
            Console.Out.WriteLine(e.GetType().Name + ": " + e.Message + " (" + at + ")");
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo[] ms = c is MonoBehaviour ? Methods(c.GetType(), name) : new MethodInfo[0];
                if (ms.Length == 0 || c.destroyed)
                {
                    continue;
                }
                received = true;
                MethodInfo m = Array.Find(ms, x => hasArg && Fits(x, arg)) ?? Array.Find(ms, x => x.GetParameters().Length == 0);
                if (m == null)
                {
                    Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name);
                    continue;
                }
                object r = Invoke(c, m, m.GetParameters().Length == 0 ? new object[0] : new[] { arg });
                if (r is IEnumerator e && go.activeInHierarchy)
                {
                    StartCoroutine((MonoBehaviour)c, e, name);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        static bool Fits(MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length != 1)
            {
                return false;
            }
            Type t = ps[0].ParameterType;
            return arg == null ? !t.IsValueType : t.IsInstanceOfType(arg);
        }

        // --- life cycle ---

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m)
            {
                behaviours.Add(m);
            }
        }

        // Awake, then OnEnable if enabled.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.awoken || c.destroyed)
            {
                return;
            }
            m.awoken = true;
            Call(c, "Awake");
            if (m.enabled && c.gameObject.activeInHierarchy && !c.destroyed)
            {
                Call(c, "OnEnable");
            }
        }

        // The object's activeInHierarchy changed: wake or enable, or disable and stop coroutines.
        internal static void Activation(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour m))
                {
                    continue;
                }
                if (on && !m.awoken)
                {
                    Wake(c);
                }
                else if (m.enabled && m.awoken)
                {
                    Call(c, on ? "OnEnable" : "OnDisable");
                }
                if (!on)
                {
                    StopCoroutines(m);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                if (t.gameObject.selfActive)
                {
                    Activation(t.gameObject, on);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour m)
        {
            coroutines.ForEach(c =>
            {
                if (c.owner == (object)m)
                {
                    c.done = true;
                }
            });
        }

        internal static void MakeTemplate(GameObject go)
        {
            go.template = true;
            foreach (Transform t in go.transform.children)
            {
                MakeTemplate(t.gameObject);
            }
        }

        static bool Live(MonoBehaviour m)
        {
            return !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (!m.started && m.awoken && Live(m) && !toDestroy.Contains(m.gameObject) && !toDestroy.Contains(m))
                {
                    m.started = true;
                    if (Call(m, "Start") is IEnumerator e)
                    {
                        StartCoroutine(m, e, "Start");
                    }
                }
            }
        }

        static void RunEvent(string name)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (m.started && Live(m))
                {
                    Call(m, name);
                }
            }
        }

        // --- the frame ---

        internal static void Frame()
        {
            // Each frame adds a fixed 0.02 seconds of scaled time, and FixedUpdate and the trigger
            // pass run exactly once per frame while timeScale is not zero. Unity instead lets
            // frame time vary and runs FixedUpdate zero or several times in a frame.
            time += 0.02 * timeScale;
            frame++;
            RunStarts();
            if (timeScale != 0)
            {
                RunEvent("FixedUpdate");
                Triggers();
            }
            RunStarts();
            RunEvent("Update");
            RunCoroutines();
            RunEvent("LateUpdate");
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o, true);
                }
            }
            Cleanup();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevel(level);
                if (pendingOp != null)
                {
                    pendingOp.done = true;
                    pendingOp = null;
                }
            }
            Input.EndFrame();
            if (quitting)
            {
                Host.Quit();
                Console.Out.Flush();
                Environment.Exit(0);
            }
        }

        static void Cleanup()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(m => m.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Levels here are builder callbacks registered by index, not scene files. Loading destroys
        /// every root object that is neither a template nor kept, then runs the builder. The load
        /// happens at the end of the frame that asked for it, after which any pending
        /// AsyncOperation reports done.
        /// </summary>
        internal static void LoadLevel(int index)
        {
            Console.Out.WriteLine("[level] load " + index);
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.template && !go.kept)
                {
                    DestroyNow(go, true);
                }
            }
            Cleanup();
            if (levels.TryGetValue(index, out Action build))
            {
                build();
            }
            else
            {
                Debug.LogError("Level " + index + " is not registered");
            }
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    // Done: whoever waits for it goes on at once.
                    co.done = true;
                    foreach (Coroutine outer in coroutines.ToArray())
                    {
                        if (outer.wait == co && !outer.done && !outer.owner.destroyed && outer.owner.gameObject.activeInHierarchy)
                        {
                            Step(outer);
                        }
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Report(e, co.owner.GetType().Name + "." + co.method);
                return;
            }
            co.wait = co.routine.Current;
            co.frame = frame;
            if (co.wait is WaitForSeconds w)
            {
                co.until = time + w.seconds;
            }
            else if (co.wait is IEnumerator e)
            {
                co.wait = StartCoroutine(co.owner, e, null);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case Coroutine inner:
                    return inner.done;
                case AsyncOperation op:
                    return op.done;
                case WaitForSeconds _:
                    return time >= co.until - 1e-6;
                default:
                    return frame > co.frame;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (Ready(co))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // --- destruction ---

        internal static void Destroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !o.destroyed && !toDestroy.Contains(o))
            {
                toDestroy.Add(o);
            }
        }

        // Destroys now: OnDisable and OnDestroy when callbacks are on.
        internal static void DestroyNow(Object o, bool callbacks)
        {
            if (ReferenceEquals(o, null) || o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                if (callbacks && go.activeInHierarchy)
                {
                    Activation(go, false);
                }
                Kill(go, callbacks);
                go.transform.SetParent(null);
            }
            else if (o is Component c && !(o is Transform))
            {
                if (callbacks && c is MonoBehaviour m && m.awoken)
                {
                    if (m.enabled && c.gameObject.activeInHierarchy)
                    {
                        Call(c, "OnDisable");
                    }
                    Call(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else if (!(o is Component))
            {
                o.destroyed = true;
            }
        }

        static void Kill(GameObject go, bool callbacks)
        {
            foreach (Component c in go.components)
            {
                if (callbacks && c is MonoBehaviour m && m.awoken && !c.destroyed)
                {
                    Call(c, "OnDestroy");
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform t in go.transform.children.ToArray())
            {
                Kill(t.gameObject, callbacks);
            }
        }

        // --- Instantiate ---

        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The thing you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
            }
            root.transform.localPosition = position ?? src.transform.position;
            root.transform.localRotation = position.HasValue ? rotation : src.transform.rotation;
            Unmark(root);
            if (root.activeInHierarchy)
            {
                Activation(root, true);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name);
            go.template = true;
            go.tag = src.tag;
            go.selfActive = src.selfActive;
            go.transform.SetParent(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                Added(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform t in src.transform.children)
            {
                CopyTree(t.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        static void Unmark(GameObject go)
        {
            go.template = false;
            foreach (Transform t in go.transform.children)
            {
                Unmark(t.gameObject);
            }
        }

        // The fields the engine keeps of an object: all of its own classes' (but [NonSerialized]);
        // of script classes the public ones.
        static FieldInfo[] Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        // Of a script class, only public fields are copied. A private field marked
                        // SerializeField keeps its default value in a clone, whereas Unity copies
                        // it.
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (engine || f.IsPublic))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
            }
            return fields;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(to.GetType()))
            {
                if (CopyValue(f.GetValue(from), map, out object v))
                {
                    f.SetValue(to, v);
                }
            }
        }

        // A copy of a kept value; false for a kind the engine does not keep.
        static bool CopyValue(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                if (map != null && map.TryGetValue(o, out Object mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            Type t = value.GetType();
            if (value is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    CopyValue(a.GetValue(i), map, out object e);
                    n.SetValue(e, i);
                }
                copy = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)value)
                {
                    CopyValue(x, map, out object e);
                    n.Add(e);
                }
                copy = n;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System."))
            {
                copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        // --- triggers ---

        static void Triggers()
        {
            // Only enabled BoxColliders take part. Each is a flat box centred on its object's
            // position and sized by size times lossyScale; z and rotation play no part. Any
            // overlapping pair gets trigger messages, with no check for isTrigger or a Rigidbody,
            // whereas Unity needs a trigger collider and a rigidbody for them.
            var boxes = new List<(BoxCollider c, Vector3 centre, Vector3 half)>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is BoxCollider b && b.enabled)
                    {
                        Vector3 s = go.transform.lossyScale;
                        var half = new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), 0) / 2;
                        boxes.Add((b, go.transform.position, half));
                    }
                }
            }
            // Overlapping pairs, found along x, then handled in creation order.
            int n = boxes.Count;
            var order = new int[n];
            var left = new float[n];
            for (int i = 0; i < n; i++)
            {
                order[i] = i;
                left[i] = boxes[i].centre.x - boxes[i].half.x;
            }
            Array.Sort((float[])left.Clone(), order);
            var pairs = new List<(int, int)>();
            for (int i = 0; i < n; i++)
            {
                var a = boxes[order[i]];
                float right = a.centre.x + a.half.x;
                for (int j = i + 1; j < n && left[order[j]] < right; j++)
                {
                    var b = boxes[order[j]];
                    // A child's collider joins its parent's body: no trigger between them.
                    if (Math.Abs(a.centre.x - b.centre.x) < a.half.x + b.half.x
                        && Math.Abs(a.centre.y - b.centre.y) < a.half.y + b.half.y
                        && !a.c.transform.IsChildOf(b.c.transform) && !b.c.transform.IsChildOf(a.c.transform))
                    {
                        pairs.Add((Math.Min(order[i], order[j]), Math.Max(order[i], order[j])));
                    }
                }
            }
            pairs.Sort();
            var now = new Dictionary<(long, long), (Collider, Collider)>();
            foreach (var (i, j) in pairs)
            {
                Collider a = boxes[i].c, b = boxes[j].c;
                var key = (a.id, b.id);
                now[key] = (a, b);
                TriggerEvent(touching.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
            }
            foreach (var pair in touching)
            {
                var (a, b) = pair.Value;
                if (!now.ContainsKey(pair.Key) && Touchable(a) && Touchable(b))
                {
                    TriggerEvent("OnTriggerExit", a, b);
                }
            }
            touching = now;
        }

        static bool Touchable(Collider c)
        {
            return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        static void TriggerEvent(string name, Collider a, Collider b)
        {
            foreach (var (to, other) in new[] { (a, b), (b, a) })
            {
                if (to.gameObject.activeInHierarchy)
                {
                    foreach (Component c in to.gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour && !c.destroyed)
                        {
                            Call(c, name, other);
                        }
                    }
                }
            }
        }
    }
}
