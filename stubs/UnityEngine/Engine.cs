// Stand-in for the Unity player loop. Engine is the stand-in's own class (not a Unity API): the host
// and the tests call it to run frames. It calls the engine messages (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy, ...) by name, runs coroutines and Invoke timers, and destroys
// objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public readonly string name;
        public readonly int handle;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool loaded = true;
        static int s_next;
        public SceneData(string name) { this.name = name; handle = ++s_next; }
    }

    public static partial class Engine
    {
        /// <summary>Length of one frame in seconds of real time.</summary>
        public static float FrameTime = 1f / 60f;
        public static int Frame { get; private set; }
        /// <summary>Exceptions and errors logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Every line logged since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Where log lines go besides <see cref="Log"/> (the host prints them).</summary>
        public static Action<string> LogSink;
        public static bool QuitRequested { get; internal set; }

        internal static SceneData s_active;
        internal static readonly SceneData s_ddol = new SceneData("DontDestroyOnLoad");
        internal static readonly List<SceneData> s_scenes = new List<SceneData>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> s_invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<float, Action>> s_realtime = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        sealed class InvokeTimer { public MonoBehaviour owner; public string method; public float at; public int frame; }

        static Engine() { Reset(); }

        /// <summary>Empties the world and every stand-in's state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            // Objects here are only marked destroyed, with no OnDisable or OnDestroy sent, whereas
            // Unity sends both when the player shuts down.
            foreach (SceneData s in s_scenes) foreach (GameObject go in s.roots.ToArray()) DestroyQuietly(go);
            foreach (GameObject go in s_ddol.roots.ToArray()) DestroyQuietly(go);
            s_scenes.Clear(); s_ddol.roots.Clear();
            s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear(); s_realtime.Clear();
            Errors.Clear(); Log.Clear();
            Frame = 0; QuitRequested = false;
            s_active = new SceneData("boot");
            s_scenes.Add(s_active);
            Time.ResetState(); Input.ResetState(); Physics.ResetState(); Resources.ResetState();
            SceneManagement.SceneManager.ResetState(); RenderSettings.ResetState();
            EventSystems.EventSystem.ResetState(); Application.ResetState(); Random.InitState(Environment.TickCount);
            Services.ResetState();
        }

        static void DestroyQuietly(GameObject go)
        {
            foreach (Transform t in go.m_transform.m_children.ToArray()) DestroyQuietly(t.m_go);
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
        }

        // ------------------------------------------------------------------ frames

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Frame++;
            Time.Advance(FrameTime, Frame);
            Input.BeginFrame();
            RunStarts();
            // Physics steps once per frame by the frame's scaled time, and no FixedUpdate message
            // is ever sent. Unity runs physics and FixedUpdate at fixedDeltaTime intervals, which
            // can mean several times or not at all in one frame.
            Physics.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_started && mb.enabled && mb.m_go.IsLive) CallMessage(mb, "Update", null);
            RunInvokes();
            RunCoroutines(false);
            DG.Tweening.DOTween.Step(Time.deltaTime);
            RunRealtime();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_started && mb.enabled && mb.m_go.IsLive) CallMessage(mb, "LateUpdate", null);
            RunCoroutines(true);
            GUI.Labels.Clear();
            // OnGUI is called once per frame here, while Unity calls it once per GUI event,
            // usually several times a frame.
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_started && mb.enabled && mb.m_go.IsLive) CallMessage(mb, "OnGUI", null);
            RunDestroys();
            SceneManagement.SceneManager.ProcessPending();
            Input.EndFrame();
        }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Runs frames until the condition holds or the seconds run out; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup >= end) return false;
                Step();
            }
            return true;
        }

        /// <summary>Sends OnApplicationPause(paused) to every running script, as the device does on leaving or returning.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_go.IsLive) CallMessage(mb, "OnApplicationPause", paused);
        }

        /// <summary>Calls the action after the given seconds of real time (used by the service stand-ins).</summary>
        public static void After(float realSeconds, Action action)
        {
            s_realtime.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + realSeconds, action));
        }

        static void RunRealtime()
        {
            foreach (var p in s_realtime.ToArray())
            {
                if (p.Key > Time.realtimeSinceStartup) continue;
                s_realtime.Remove(p);
                Guard(p.Value, "scheduled call");
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started || !mb.enabled || !mb.m_go.IsLive) continue;
                    mb.m_started = true; any = true;
                    object r = CallMessage(mb, "Start", null);
                    if (r is IEnumerator e) StartCoroutine(mb, e);
                }
                if (!any) return;
            }
        }

        // ------------------------------------------------------------------ logging

        internal static void WriteLog(string line, bool error)
        {
            Log.Add(line);
            if (error) Errors.Add(line);
            if (LogSink != null) LogSink(line);
        }

        internal static void Guard(Action a, string what)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        // ------------------------------------------------------------------ messages

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "|" + name + "|" + args;
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls a message by name on a script, as Unity does (private and inherited methods too).</summary>
        internal static object CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = arg == null ? null : FindMethod(mb.GetType(), name, 1);
            object[] args = null;
            if (m != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) args = new[] { arg };
            else m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // ------------------------------------------------------------------ hierarchy and lifecycle

        internal static void AddRoot(GameObject go, SceneData scene, bool asset)
        {
            go.m_asset = asset;
            go.m_scene = asset ? null : scene;
            if (!asset && scene != null && !scene.roots.Contains(go)) scene.roots.Add(go);
        }

        internal static void DetachRoot(Transform t)
        {
            if (t.m_parent != null) return;
            if (t.m_go.m_scene != null) t.m_go.m_scene.roots.Remove(t.m_go);
        }

        /// <summary>Makes a root object an asset: outside every scene, its scripts never run (a prefab).</summary>
        internal static void MakeAsset(GameObject go)
        {
            bool live = go.IsLive;
            DetachRoot(go.m_transform);
            go.m_asset = true; go.m_scene = null;
            if (live) LiveChanged(go, false);
        }

        internal static SceneData SceneOf(GameObject go) { return go.Root.m_scene; }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_go;
            // A child or an asset is ignored silently here. Unity logs a warning that
            // DontDestroyOnLoad only works for root GameObjects.
            if (go == null || go.m_transform.m_parent != null || go.m_asset) return;
            DetachRoot(go.m_transform);
            AddRoot(go, s_ddol, false);
        }

        internal static bool NeedsRectTransform(Type t)
        {
            return typeof(UI.Graphic).IsAssignableFrom(t) || typeof(UI.Selectable).IsAssignableFrom(t) || t == typeof(Canvas);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_go.IsLive)
            {
                Awaken(mb);
                if (mb.enabled && mb.m_go.IsLive && !mb.m_onEnableCalled) { mb.m_onEnableCalled = true; CallMessage(mb, "OnEnable", null); }
            }
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_awoken) return;
            mb.m_awoken = true;
            s_behaviours.Add(mb);
            CallMessage(mb, "Awake", null);
        }

        /// <summary>An object (and its active children) started or stopped running.</summary>
        internal static void LiveChanged(GameObject go, bool live)
        {
            if (live)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_destroyed || !go.IsLive) continue;
                    Awaken(mb);
                    if (mb.enabled && !mb.m_onEnableCalled && go.IsLive) { mb.m_onEnableCalled = true; CallMessage(mb, "OnEnable", null); }
                }
                foreach (Transform t in go.m_transform.m_children.ToArray())
                    if (t.m_go.IsLive) LiveChanged(t.m_go, true);
            }
            else
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    StopAllCoroutines(mb);
                    if (mb.m_onEnableCalled) { mb.m_onEnableCalled = false; CallMessage(mb, "OnDisable", null); }
                }
                foreach (Transform t in go.m_transform.m_children.ToArray())
                    if (t.m_go.m_activeSelf) LiveChanged(t.m_go, false);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_go.IsLive) return;
            if (mb.enabled && !mb.m_onEnableCalled) { mb.m_onEnableCalled = true; CallMessage(mb, "OnEnable", null); }
            else if (!mb.enabled && mb.m_onEnableCalled) { mb.m_onEnableCalled = false; CallMessage(mb, "OnDisable", null); }
        }

        /// <summary>Live objects of every loaded scene in hierarchy order, depth first.</summary>
        public static IEnumerable<GameObject> AllLiveObjects()
        {
            foreach (SceneData s in s_scenes.ToArray())
                foreach (GameObject root in s.roots.ToArray())
                    foreach (GameObject go in Walk(root)) yield return go;
            foreach (GameObject root in s_ddol.roots.ToArray())
                foreach (GameObject go in Walk(root)) yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.m_destroyed || !go.m_activeSelf) yield break;
            yield return go;
            foreach (Transform t in go.m_transform.m_children.ToArray())
                foreach (GameObject c in Walk(t.m_go)) yield return c;
        }

        internal static IEnumerable<T> LiveComponents<T>()
        {
            foreach (GameObject go in AllLiveObjects())
                foreach (Component c in go.m_components.ToArray())
                    if (c is T t && !c.m_destroyed) yield return t;
        }

        // ------------------------------------------------------------------ destruction

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, t <= 0f ? float.MinValue : Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var p in s_destroyQueue.ToArray())
            {
                if (p.Value > Time.time) continue;
                s_destroyQueue.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.IsLive) LiveChanged(go, false);
                CallOnDestroy(go);
                if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
                else DetachRoot(go.m_transform);
                MarkDestroyed(go);
            }
            else if (obj is Transform) { }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb); CancelInvoke(mb, null);
                    if (mb.m_onEnableCalled) { mb.m_onEnableCalled = false; CallMessage(mb, "OnDisable", null); }
                    if (mb.m_awoken) CallMessage(mb, "OnDestroy", null);
                    s_behaviours.Remove(mb);
                }
                c.m_go.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else obj.m_destroyed = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) CallMessage(mb, "OnDestroy", null);
            foreach (Transform t in go.m_transform.m_children.ToArray()) CallOnDestroy(t.m_go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour mb) { StopAllCoroutines(mb); CancelInvoke(mb, null); s_behaviours.Remove(mb); }
            }
            foreach (Transform t in go.m_transform.m_children) MarkDestroyed(t.m_go);
        }

        // ------------------------------------------------------------------ instantiation

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_go;
            if (src == null) return (T)original.CloneAsset();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, map);
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component sc) Serialization.CopyFields(sc, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            copy.m_transform.m_localPosition = position ?? src.m_transform.position;
            copy.m_transform.m_localRotation = rotation ?? src.m_transform.rotation;
            AddRoot(copy, s_active, false);
            if (copy.IsLive) LiveChanged(copy, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, src.m_transform is RectTransform, false);
            go.m_activeSelf = src.m_activeSelf; go.layer = src.layer; go.tag = src.tag;
            map[src] = go; map[src.m_transform] = go.m_transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_go = go;
                go.m_components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.m_transform.m_children)
            {
                GameObject cc = CloneTree(child.m_go, map);
                cc.m_transform.m_parent = go.m_transform;
                go.m_transform.m_children.Add(cc.m_transform);
            }
            return go;
        }

        // ------------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.m_go.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            co.wait = null;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.stopped) { Finish(co); return; }
            object y = co.routine.Current;
            co.readyFrame = Frame + 1;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartCoroutine(co.owner, nested);
            co.wait = y;
            if (y is WaitForSeconds w) co.resumeTime = Time.time + w.m_Seconds;
            if (y is WaitForSecondsRealtime r) r.Begin();
        }

        static void Finish(Coroutine co) { co.done = true; s_coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.readyFrame > Frame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.resumeTime;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.done && !co.stopped && Ready(co, endOfFrame)) Resume(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.owner == (object)owner && (c == (object)co || (routine != null && c.routine == routine))) { c.stopped = true; Finish(c); }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner)) { c.stopped = true; Finish(c); }
        }

        // ------------------------------------------------------------------ Invoke

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            s_invokes.Add(new InvokeTimer { owner = owner, method = method, at = Time.time + time, frame = Frame + 1 });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(i => ReferenceEquals(i.owner, owner) && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer i in s_invokes.ToArray())
            {
                if (i.frame > Frame || i.at > Time.time || !s_invokes.Contains(i)) continue;
                s_invokes.Remove(i);
                if (i.owner.m_destroyed) continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
                Guard(() => m.Invoke(i.owner, null), i.method);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal float resumeTime;
        internal int readyFrame;
        internal bool done, stopped;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Seconds;
        float m_End = -1f;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
        internal void Begin() { m_End = Time.realtimeSinceStartup + m_Seconds; }
        public override bool keepWaiting
        {
            get { if (m_End < 0f) Begin(); return Time.realtimeSinceStartup < m_End; }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone { get { return m_done; } }
    }
}
