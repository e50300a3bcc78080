// Stand-in for the Unity engine (not part of the game): the player loop on virtual time, coroutines,
// Invoke, Instantiate and destruction. The host steps frames with Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly HashSet<Component> awake = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int suspendAwake;
        static float fixedAccumulator;

        class Timer { public float at; public Action action; public MonoBehaviour owner; }

        /// <summary>Every game object, roots first and then their children, depth first.</summary>
        public static IEnumerable<GameObject> AllObjects() =>
            roots.ToList().Where(r => !r.destroyed).SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject);

        /// <summary>Runs one frame of <paramref name="dt"/> seconds of virtual time.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            SceneManager.ProcessLoads();
            // What a loading scene's Awake destroyed goes before any Start, as between two frames.
            DestroyPending();
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            fixedAccumulator += Time.deltaTime;
            // Neither deltaTime nor the number of fixed steps per frame is capped in this stub,
            // where Unity limits both by its maximum allowed timestep.
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.CheckTriggers();
            }
            Time.time += Time.deltaTime;
            // Start comes after this frame's FixedUpdate steps, so a new component misses them on
            // its first frame, where Unity calls Start before its first FixedUpdate.
            foreach (var b in Behaviours().ToList())
                if (!started.Contains(b) && b.isActiveAndEnabled && awake.Contains(b)) { started.Add(b); Call(b, "Start"); }
            Broadcast("Update");
            foreach (var t in timers.Where(t => t.at <= Time.time).ToList()) { timers.Remove(t); Guard(t.action); }
            foreach (var c in coroutines.ToList()) if (c.startFrame < Time.frameCount) Resume(c);
            Broadcast("LateUpdate");
            DestroyPending();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static void Broadcast(string method)
        {
            foreach (var b in Behaviours().ToList())
                if (b.isActiveAndEnabled && started.Contains(b) && !b.destroyed) Call(b, method);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name, as the engine does (private methods too).</summary>
        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = args.Length == 0 ? Method(target.GetType(), name)
                : target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
            if (m == null) return null;
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator e && m.Name == "Start" && target is MonoBehaviour mb) mb.StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Send(GameObject go, string name, object value)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
                if (value == null) Call(c, name); else Call(c, name, value);
        }

        internal static bool IsAwake(Component c) => awake.Contains(c);

        internal static void Awaken(Component c)
        {
            if (suspendAwake > 0 || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (awake.Add(c)) Call(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        /// <summary>Wakes every component of an active hierarchy (after a scene builder or Instantiate).</summary>
        public static void AwakenTree(GameObject root)
        {
            foreach (var t in root.transform.SelfAndDescendants().ToList())
                foreach (var c in t.gameObject.components.ToList())
                    if (t.gameObject.activeInHierarchy) Awaken(c);
        }

        /// <summary>The object (whose own flag just changed) and the descendants that are active themselves.</summary>
        static IEnumerable<Transform> Affected(Transform t, bool root)
        {
            if (!root && !t.gameObject.active) yield break;
            yield return t;
            foreach (var c in t.children.ToList())
                foreach (var d in Affected(c, false)) yield return d;
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var t in Affected(go.transform, true).ToList())
            {
                foreach (var c in t.gameObject.components.ToList())
                {
                    if (nowActive) Awaken(c);
                    else if (c is Behaviour b && b.enabled && awake.Contains(c))
                    {
                        Call(c, "OnDisable");
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        public static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (var c in t.gameObject.components.ToList()) Forget(c);
                foreach (var t in go.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && awake.Contains(c)) Call(c, "OnDisable");
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Forget(Component c)
        {
            if (awake.Contains(c)) Call(c, "OnDestroy");
            c.destroyed = true;
            awake.Remove(c);
            started.Remove(c);
            if (c is MonoBehaviour mb) { StopCoroutines(mb); timers.RemoveAll(t => t.owner == (object)mb); }
        }

        internal static void After(float t, Action action, MonoBehaviour owner = null) =>
            timers.Add(new Timer { at = Time.time + t, action = action, owner = owner });

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, startFrame = Time.frameCount };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner)) c.stopped = true;
        }

        static void Resume(Coroutine c)
        {
            if (c.stopped || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); return; }
            if (c.Waiting()) return;
            Advance(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            c.wait = null;
            while (c.stack.Count > 0)
            {
                if (c.stopped) break;
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) c.wait = Time.time + w.seconds - 1e-5f;
                else c.wait = y;
                c.yieldFrame = Time.frameCount;
                return;
            }
            Finish(c);
        }

        internal static Object Clone(Object original, Transform parent, Action<GameObject> place = null)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspendAwake++;
            GameObject rootClone;
            try
            {
                rootClone = CloneTree(srcRoot, map);
                rootClone.name = srcRoot.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
                if (parent != null) rootClone.transform.SetParent(parent, false);
                place?.Invoke(rootClone);
            }
            finally { suspendAwake--; }
            AwakenTree(rootClone);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var childClone = CloneTree(child.gameObject, map);
                roots.Remove(childClone);
                childClone.transform.parentT = go.transform;
                go.transform.children.Add(childClone.transform);
            }
            return go;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(Transform) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && t.Assembly != engineAssembly && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, MapValue(f.GetValue(src), map));
                }
        }

        static object MapValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object && map.TryGetValue(v, out var mapped)) return mapped;
            // A UnityEvent field comes out empty in the copy, where Unity's copy keeps the
            // persistent listeners set in the inspector.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Any other reference value, such as an instance of a serializable class, is shared by
            // copy and original in this stub, where Unity's copy gets its own.
            return v;
        }

        /// <summary>Takes a built object out of every scene, as a prefab asset that Instantiate copies.</summary>
        public static T Prefab<T>(T component) where T : Component
        {
            roots.Remove(component.gameObject);
            return component;
        }

        /// <summary>Forgets every object and scene (a fresh start of the player).</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear(); awake.Clear(); started.Clear(); coroutines.Clear(); timers.Clear(); pendingDestroy.Clear();
            SceneManager.Reset();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object wait;
        internal int startFrame, yieldFrame;
        internal bool stopped, done;

        /// <summary>
        /// Any yielded object other than these kinds and an IEnumerator waits one frame, where
        /// Unity resumes some, such as WaitForFixedUpdate or WaitForEndOfFrame, at their own point
        /// in the frame.
        /// </summary>
        internal bool Waiting() => wait switch
        {
            float until => Time.time < until,
            Coroutine other => !other.done,
            AsyncOperation op => !op.isDone,
            _ => Time.frameCount <= yieldFrame,
        };
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { progress = 1f; isDone = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float unscaledDeltaTime { get; internal set; } = 1f / 60f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Counts only the stepped virtual seconds in this stub, where Unity measures real time.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
