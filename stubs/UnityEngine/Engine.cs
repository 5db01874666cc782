// Stand-in for the engine's player loop: messages, coroutines, invokes, destruction, scenes and the frame the host drives.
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
        internal const int dontDestroyScene = -1;
        internal static int currentScene = 0;
        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<(MonoBehaviour mb, string method, float due, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object o, float due)> destroyQueue = new List<(Object, float)>();
        static readonly List<Action> pointerEvents = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static int pendingScene = -1, sceneCounter;
        static AsyncOperation pendingOperation;
        static float fixedAccumulator;
        internal static int activeSceneIndex = -1;
        internal static string activeSceneName = "";
        /// <summary>Every exception a script threw, as the console would log it.</summary>
        public static readonly List<string> errors = new List<string>();
        public static event Action<string> log;

        public static void RegisterScene(string name, int buildIndex, Action build) => scenes[buildIndex] = (name, build);
        internal static string SceneName(int index) => scenes.TryGetValue(index, out var s) ? s.name : null;
        internal static AsyncOperation RequestScene(int index)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Scene " + index + " couldn't be loaded: not in the build settings"); return new AsyncOperation(); }
            pendingScene = index; pendingOperation = new AsyncOperation(); return pendingOperation;
        }
        public static void Log(string text) => log?.Invoke(text);

        /// <summary>Host: runs a pointer event in the next frame, before the scripts' Update, where the EventSystem delivers it.</summary>
        public static void InNextUpdate(Action pointerEvent) => pointerEvents.Add(pointerEvent);

        /// <summary>Loads a scene at once, as the host does at the start.</summary>
        public static void LoadSceneNow(int index) { RequestScene(index); LoadPendingScene(); }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            Time.unscaledDeltaTime = dt; Time.deltaTime = dt * Time.timeScale;
            // Time.realtimeSinceStartup only advances by the dt the host passes in, unlike Unity,
            // where it reads the real clock and keeps moving while the game is paused or a frame
            // stalls.
            Time.time += Time.deltaTime; Time.unscaledTime += dt; Time.realtimeSinceStartup += dt; Time.frameCount++;
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            RunStarts();
            Action[] events = pointerEvents.ToArray();
            pointerEvents.Clear();
            foreach (Action pointerEvent in events) pointerEvent();
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            CallAll("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            LoadPendingScene();
            Input.EndFrame();
        }

        static void LoadPendingScene()
        {
            if (pendingScene < 0) return;
            int index = pendingScene; pendingScene = -1;
            AsyncOperation op = pendingOperation; pendingOperation = null;
            foreach (GameObject go in allObjects.ToList())
                if (!go.destroyed && go.transform.parent == null && go.sceneHandle != dontDestroyScene) DestroyNow(go);
            coroutines.RemoveAll(c => c.owner == null);
            invokes.RemoveAll(i => i.mb == null);
            currentScene = ++sceneCounter;
            activeSceneIndex = index; activeSceneName = scenes[index].name;
            scenes[index].build();
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
            op?.Complete();
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(t, name)] = m;
        }

        internal static bool HasMethod(Object o, string name) => FindMethod(o.GetType(), name) != null;

        internal static object Send(Object target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException, target); }
            catch (ArgumentException ex) { Report(ex, target); }
            return null;
        }

        internal static void Report(Exception ex, Object context)
        {
            string text = ex.GetType().Name + ": " + ex.Message + " (" + context?.GetType().Name + ")\n" + ex.StackTrace;
            errors.Add(text);
            Debug.LogError(text);
        }

        static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            foreach (GameObject go in allObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.awoken) yield return mb;
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled && FindMethod(mb.GetType(), message) != null) Send(mb, message);
        }

        /// <summary>Start for the behaviours enabled since the last call; one disabled again waits for its next OnEnable.</summary>
        static void RunStarts()
        {
            MonoBehaviour[] due = toStart.ToArray();
            toStart.Clear();
            foreach (MonoBehaviour mb in due)
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
        }

        static void Enabled(Behaviour b)
        {
            b.enabledCalled = true;
            if (b is MonoBehaviour mb && !mb.started) toStart.Add(mb);
            Send(b, "OnEnable");
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabled && !b.enabledCalled) Enabled(b);
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (on) { if (!b.enabledCalled) Enabled(b); }
            else if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
        }

        static IEnumerable<GameObject> AffectedBy(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
                if (c.gameObject.activeSelfField)
                    foreach (GameObject d in AffectedBy(c.gameObject)) yield return d;
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (GameObject g in AffectedBy(go).ToList())
                foreach (Component c in g.components.ToList())
                {
                    if (c.destroyed || !(c is Behaviour b)) continue;
                    if (active) { if (g.activeInHierarchy) Wake(b); }
                    else
                    {
                        if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
                        if (b is MonoBehaviour mb) StopAllCoroutines(mb);
                    }
                }
        }

        internal static void Destroy(Object o, float t)
        {
            if (o == null) return;
            destroyQueue.Add((o, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var d in destroyQueue.ToList())
                if (d.due <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.o); }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                if (go.activeInHierarchy) ActivationChanged(go, false);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToList())
                        if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    allObjects.Remove(g);
                }
            }
            else if (o is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
                // refuses to destroy a Transform component and logs an error telling the caller to
                // destroy the GameObject instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
                if (c is MonoBehaviour mb) StopAllCoroutines(mb);
                if (c is Behaviour b2 && b2.awoken) Send(b2, "OnDestroy");
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else
            {
                Send(o, "OnDestroy");
                o.destroyed = true;
            }
        }

        internal static IEnumerable<Object> FindObjects(Type t, bool includeInactive)
        {
            foreach (GameObject go in allObjects.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (t.IsInstanceOfType(go)) yield return go;
                else foreach (Component c in go.components) if (!c.destroyed && t.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.waiting = null; c.waitUntil = 0; c.frame = Time.frameCount;
            while (c.stack.Count > 0 && !c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Report(ex, c.owner); Finish(c); return; }
                if (!moved) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is CustomYieldInstruction) { c.waiting = y; return; }
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { c.waiting = w; c.waitUntil = Time.time + w.seconds; return; }
                c.waiting = y ?? c;
                return;
            }
            Finish(c);
        }

        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.waitUntil;
            if (w is CustomYieldInstruction y) return !y.keepWaiting;
            if (w is Coroutine other && other != c) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return Time.frameCount > c.frame; // a yield resumes in a later frame, never in the one it was made in
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        internal static void StopCoroutine(MonoBehaviour mb, Coroutine c) { if (c != null && c.owner == mb) Finish(c); }
        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine) { foreach (Coroutine c in coroutines.ToList()) if (c.owner == mb && c.root == routine) Finish(c); }
        internal static void StopCoroutine(MonoBehaviour mb, string method)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (c.owner == mb && c.root.GetType().Name.Contains("<" + method + ">")) Finish(c);
        }
        internal static void StopAllCoroutines(MonoBehaviour mb) { foreach (Coroutine c in coroutines.ToList()) if (c.owner == mb) Finish(c); }

        internal static void Invoke(MonoBehaviour mb, string method, float time, float rate)
        {
            if (FindMethod(mb.GetType(), method)?.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
            invokes.Add((mb, method, Time.time + time, rate));
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => ReferenceEquals(i.mb, mb) && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => ReferenceEquals(i.mb, mb) && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.mb == null) { invokes.Remove(i); continue; }
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.rate > 0) invokes.Add((i.mb, i.method, i.due + Math.Max(i.rate, 1e-3f), i.rate));
                if (i.mb.gameObject.activeInHierarchy) Send(i.mb, i.method);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float unscaledDeltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// This simply returns Time.time, so it is never reset when a scene loads, unlike Unity,
        /// where it counts from the moment the last level finished loading.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        /// <summary>
        /// This returns the current deltaTime unchanged, unlike Unity, which smooths it over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        /// <summary>
        /// This stub stores the value but Frame never reads it, so a long dt is neither clamped nor
        /// limits the number of fixed steps, unlike Unity, where it caps deltaTime in any one
        /// frame.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333f;
    }
}
