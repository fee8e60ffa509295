// Stand-in for Unity's player loop: the host (play/ and the tests) runs frames of 1/60 s. Each
// frame: Start, FixedUpdate and physics every 0.02 s of scaled time, OnMouseDown, Update,
// coroutines, tweens, visibility, OnGUI, then the destroys and a scene load at its end.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<GameObject> loadedObjects = new List<GameObject>();
        internal static bool loading;
        static float fixedAccumulator;
        internal static event Action afterUpdate;

        // Called by DOTween's stand-in once per frame after the coroutines.
        internal static void OnAfterUpdate(Action a) { afterUpdate -= a; afterUpdate += a; }

        internal static void Register(GameObject go)
        {
            all.Add(go);
            if (loading) loadedObjects.Add(go);
        }

        public static IEnumerable<GameObject> AllGameObjects() => all.Where(g => !g.destroyed).ToArray();

        // Forgets every object and resets time and input; the tests call it between runs.
        public static void Reset()
        {
            foreach (var go in all) go.destroyed = true;
            all.Clear(); coroutines.Clear(); destroyQueue.Clear(); timedDestroys.Clear(); loadedObjects.Clear();
            loading = false;
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            GUI.labels.Clear();
            Camera.all.Clear();
            SceneManagement.SceneManager.pendingLoad = null;
        }

        // Builds objects without messages; EndLoad then sends Awake and OnEnable to them in order.
        public static void BeginLoad() { loading = true; loadedObjects.Clear(); }
        public static void EndLoad()
        {
            loading = false;
            foreach (var go in loadedObjects.ToArray())
                if (!go.destroyed && go.transform.parentRef == null && go.activeInHierarchy) Activate(go);
            loadedObjects.Clear();
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !loading && c.gameObjectRef.activeInHierarchy) ActivateBehaviour(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.dying) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) ActivateBehaviour(mb);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObjectRef.activeSelfFlag) Activate(child.gameObjectRef);
        }

        static void ActivateBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObjectRef.activeInHierarchy) EnableBehaviour(mb);
        }

        internal static void EnableBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken) { ActivateBehaviour(mb); return; }
            if (mb.enableSent) return;
            mb.enableSent = true;
            Call(mb, "OnEnable");
        }

        internal static void DisableBehaviour(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Call(mb, "OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObjectRef.activeSelfFlag) Deactivate(child.gameObjectRef);
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    DisableBehaviour(mb);
                }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methodCache.TryGetValue((type, name, args), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            methodCache[(type, name, args)] = m;
            return m;
        }

        internal static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            var m = FindMethod(mb.GetType(), method, args.Length);
            if (m == null) return;
            // The return value is dropped, so a message written as an IEnumerator (a Start that
            // yields, for one) never runs any of its body here, where Unity would start it as a
            // coroutine.
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // Sends a message to every enabled behaviour of the object.
        public static void Send(GameObject go, string method, params object[] args)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Call(mb, method, args);
        }

        // Sends a message to every enabled behaviour of every active object, as Unity does with
        // OnApplicationPause and OnApplicationQuit.
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var go in AllGameObjects())
                if (go.activeInHierarchy) Send(go, method, args);
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var pending = AllGameObjects().SelectMany(g => g.components.OfType<MonoBehaviour>())
                    .Where(b => b.isActiveAndEnabled && !b.started).ToArray();
                if (pending.Length == 0) return;
                foreach (var b in pending)
                    if (!b.started && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
            }
        }

        // Runs one frame of 1/60 s.
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            if (Input.GetMouseButtonDown(0)) Physics2D.SendMouseDown(Input.mousePosition);
            RunStarts();
            Broadcast("Update");
            foreach (var c in coroutines.ToArray()) c.Tick();
            coroutines.RemoveAll(c => c.Finished);
            afterUpdate?.Invoke();
            Broadcast("LateUpdate");
            foreach (var t in timedDestroys.Where(t => t.Key <= Time.time).ToArray())
            {
                timedDestroys.Remove(t);
                QueueDestroy(t.Value);
            }
            Renderer.UpdateVisibility();
            GUI.labels.Clear();
            // OnGUI goes out once a frame, after the labels are cleared, while Unity calls it
            // several times a frame, for layout, for repaint and once more for each input event.
            Broadcast("OnGUI");
            EndOfFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        static void EndOfFrame()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                if (destroyQueue.Count > 0)
                {
                    var batch = destroyQueue.ToList();
                    destroyQueue.Clear();
                    DestroyNow(batch);
                }
                else if (SceneManagement.SceneManager.pendingLoad != null)
                {
                    string scene = SceneManagement.SceneManager.pendingLoad;
                    SceneManagement.SceneManager.pendingLoad = null;
                    DestroyNow(AllGameObjects().Where(g => g.transform.parentRef == null && !g.keepOnLoad).Cast<Object>().ToList());
                    SceneManagement.SceneManager.Build(scene);
                }
                else return;
            }
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) => timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, o));

        internal static void DestroyNow(List<Object> batch)
        {
            var gameObjects = new List<GameObject>();
            var comps = new List<Component>();
            foreach (var o in batch)
            {
                if (o.destroyed) continue;
                if (o is GameObject go) Collect(go, gameObjects);
                else if (o is Transform t) Collect(t.gameObjectRef, gameObjects);
                else if (o is Component c) comps.Add(c);
                else o.destroyed = true;
            }
            foreach (var go in gameObjects) go.dying = true;
            foreach (var c in comps) c.dying = true;
            var behaviours = gameObjects.SelectMany(g => g.components).Concat(comps).OfType<MonoBehaviour>().ToList();
            foreach (var mb in behaviours)
            {
                mb.StopAllCoroutines();
                if (mb.gameObjectRef.activeInHierarchy) DisableBehaviour(mb);
            }
            foreach (var mb in behaviours) if (mb.awoken) Call(mb, "OnDestroy");
            foreach (var c in comps)
            {
                c.destroyed = true;
                c.gameObjectRef.components.Remove(c);
            }
            foreach (var go in gameObjects)
            {
                foreach (var c in go.components) c.destroyed = true;
                var t = go.transform;
                if (t.parentRef != null && !t.parentRef.gameObjectRef.dying) t.parentRef.children.Remove(t);
                all.Remove(go);
                go.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            if (go.destroyed || list.Contains(go)) return;
            list.Add(go);
            foreach (var c in go.transform.children) Collect(c.gameObjectRef, list);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Holds the frame's value even inside FixedUpdate, where Unity returns Time.fixedTime
        /// instead, which can trail the frame time by part of a step.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Advances only in whole frames of 1/60 s and stands still within a frame, while Unity
        /// reads the real clock here, which also moves during a frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        static float frameDelta;
        internal static bool inFixedStep;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
        }

        internal static void Reset()
        {
            timeScale = 1f; frameCount = 0; time = 0; unscaledTime = 0; unscaledDeltaTime = 0; frameDelta = 0; inFixedStep = false;
        }
    }

    public enum KeyCode { None = 0, Space = 32 }

    // Input is fed by the host: a press, a move, a release and key presses take effect on the
    // next frame.
    public static class Input
    {
        public static Vector3 mousePosition { get; private set; }
        static bool held, pendingDown, pendingUp, down, up;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

        /// <summary>
        /// Only button 0 is tracked: buttons 1 and 2, which Unity reports, always read false here.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static void Press(float x, float y) { mousePosition = new Vector3(x, y); pendingDown = true; held = true; }
        public static void Move(float x, float y) { mousePosition = new Vector3(x, y); }
        public static void Release() { pendingUp = true; held = false; }
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            down = pendingDown; up = pendingUp; pendingDown = pendingUp = false;
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            held = pendingDown = pendingUp = down = up = false;
            keys.Clear(); pendingKeys.Clear();
        }
    }
}
