// Stand-in for Unity's player loop: object registry, messages, activation, copying, destruction and the frame (engine stub; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        /// <summary>
        /// Every frame is given this fixed length here, whereas a Unity frame's delta time is the
        /// real time that frame took.
        /// </summary>
        internal const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>(); // live scene objects, creation order
        static readonly List<Object> pendingDestroy = new List<Object>();
        static int deferDepth;        // > 0 while a scene builder runs or a copy is made: no Awake/OnEnable yet
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static double fixedAccumulator;

        // ---- messages -------------------------------------------------------------------------

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<Type> engineBases = new HashSet<Type>
            { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        // The most-derived method of that name (any visibility) taking `arity` parameters (-1: 0 or 1).
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            int arity = arg == null ? -1 : 1;
            var key = (type, name, arity);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && !engineBases.Contains(t) && found == null; t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) zero = m;
                    else if (n == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) one = m;
                }
                found = arity == 1 ? one ?? zero : zero ?? one;
            }
            methodCache[key] = found;
            return found;
        }

        // Calls a message if the component has it; exceptions are logged, as Unity does.
        internal static object Send(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        static bool Live(Component c) => !c.destroyed && c.go != null && !c.go.destroyed && c.go.components.Contains(c);

        // Calls a message on every enabled component of every active object, in creation order.
        static void Broadcast(string name, Func<Component, bool> filter = null)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c.notifiedEnabled && Live(c) && (filter == null || filter(c)))
                        Send(c, name);
        }

        // ---- activation -----------------------------------------------------------------------

        // Brings each component's Awake/OnEnable/OnDisable state in line with the object's state.
        internal static void Refresh(GameObject go, bool recurse = true)
        {
            if (go.isAsset || go.destroyed || deferDepth > 0) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!Live(c)) continue;
                if (!c.awoken && go.activeInHierarchy)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                bool want = c.awoken && go.activeInHierarchy && c.IsEnabled && Live(c);
                if (want == c.notifiedEnabled) continue;
                c.notifiedEnabled = want;
                Send(c, want ? "OnEnable" : "OnDisable");
                if (!want && !go.activeInHierarchy && c is MonoBehaviour mb) StopAll(mb);
            }
            if (recurse)
                foreach (Transform child in go.transform.children.ToArray())
                    Refresh(child.gameObject);
        }

        internal static void Activate(GameObject root)
        {
            if (root != null) Refresh(root);
        }

        internal static void RunDeferred(Action action)
        {
            deferDepth++;
            try { action(); }
            finally { deferDepth--; }
            if (deferDepth == 0)
                foreach (GameObject go in objects.ToArray()) Refresh(go, false);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform c in go.transform.children) MakeAsset(c.gameObject);
        }

        internal static IEnumerable<Object> FindActive(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        // ---- Instantiate ----------------------------------------------------------------------

        internal static T Clone<T>(T original, out GameObject root) where T : Object
        {
            root = null;
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            if (srcRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject made = null;
            deferDepth++;
            try
            {
                made = CloneTree(srcRoot, map, pairs);
                made.name = srcRoot.name + "(Clone)";
                foreach (var (src, dst) in pairs)
                {
                    CopyFields(src, dst, map, 0);
                    if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
                }
            }
            finally { deferDepth--; }
            root = made;
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            if (!src.activeSelf) go.SetActive(false);
            if (src.transform is RectTransform) go.ToRectTransform();
            go.transform.CopyFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = go.AddRaw(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.children)
                go.transform.AttachChild(CloneTree(child.gameObject, map, pairs).transform);
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        // Fields Unity would serialize: public or [SerializeField], not static/readonly/const/[NonSerialized], no delegates.
        static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !engineBases.Contains(t) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            fieldCache[type] = list;
            return list;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && depth < 8 && !(t.Namespace ?? "").StartsWith("System"))
            {
                object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            // Any other value, such as a Dictionary or a class without [Serializable], is shared
            // by reference between original and clone here; Unity does not serialize such fields,
            // so its clone keeps whatever value its own constructor and field initializers gave.
            return v;
        }

        // ---- Destroy --------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                    if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Subtree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray()) Disable(c);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c.awoken) { c.awoken = false; Send(c, "OnDestroy"); }
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                // No RequireComponent dependency is checked here, so a component another one
                // requires is still removed; Unity logs an error and keeps such a component.
                Disable(c);
                if (c.awoken) { c.awoken = false; Send(c, "OnDestroy"); }
                c.go?.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DisableTree(GameObject go)
        {
            var tree = new List<GameObject>();
            Subtree(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray()) Disable(c);
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.children) Subtree(c.gameObject, into);
        }

        static void Disable(Component c)
        {
            if (c.notifiedEnabled) { c.notifiedEnabled = false; Send(c, "OnDisable"); }
            if (c is MonoBehaviour mb) StopAll(mb);
        }

        // ---- scenes ---------------------------------------------------------------------------

        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            var unloaded = objects.FindAll(go => !go.destroyed && go.transform.parentT == null && !go.persistent);
            var before = new HashSet<GameObject>(objects);
            // As Unity unloads a scene: every object is disabled (OnDisable) before any is destroyed (OnDestroy).
            foreach (GameObject go in unloaded) DisableTree(go);
            foreach (GameObject go in unloaded) DestroyNow(go);
            // What the unload spawned (an OnDestroy's Instantiate) closes with the old scene.
            foreach (GameObject go in objects.FindAll(go => !before.Contains(go) && !go.transform.root.gameObject.persistent))
                if (!go.destroyed) DestroyNow(go);
            activeScene = name;
            Time.levelLoadTime = Time.now;
            RunDeferred(build);
            SceneManagement.SceneManager.RaiseLoaded(name);
            foreach (AsyncOperation op in pendingOps) op.isDone = true;
            pendingOps.Clear();
        }

        // ---- the frame ------------------------------------------------------------------------

        internal static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            // The mouse-down dispatch comes before Start and the fixed-step loop here; in Unity's
            // frame, OnMouse events follow the physics step and come just before Update.
            if (Input.PointerWentDown && Camera.main is Camera cam)
                Safe(() => Physics2D.SendMouseDown(cam.ScreenToWorldPoint(Input.mousePosition)));

            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate", c => c.started);
                Safe(() => Physics2D.Simulate(Time.fixedDeltaTime));
                RunCoroutines(Phase.Fixed);
                Time.deltaTime = dt;
            }

            RunStarts();
            Broadcast("Update", c => c.started);
            RunCoroutines(Phase.Update);
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && c.notifiedEnabled && Live(c))
                        Safe(() => b.EngineUpdate(Time.deltaTime));
            RunInvokes();

            Broadcast("LateUpdate", c => c.started);
            RunCoroutines(Phase.EndOfFrame);
            FlushDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void RunStarts()
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    if (c.started || !c.notifiedEnabled || !Live(c)) continue;
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb)
                        StartCoroutine(mb, routine, "Start");
                }
        }

        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Sends a message to every enabled component of every active object (pause, quit).
        internal static void BroadcastAll(string name, object arg)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c.notifiedEnabled && Live(c)) Send(c, name, arg);
        }

        internal static void Reset()
        {
            var roots = objects.FindAll(go => !go.destroyed && go.transform.parentT == null);
            foreach (GameObject go in roots) Safe(() => DisableTree(go));
            foreach (GameObject go in roots) Safe(() => DestroyNow(go));
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            scenes.Clear();
            assets.Clear();
            pendingOps.Clear();
            pendingScene = null;
            activeScene = "";
            deferDepth = 0;
            fixedAccumulator = 0;
            Camera.all.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            SceneManagement.SceneManager.Reset();
            Physics2D.ResetState();
        }
    }
}
