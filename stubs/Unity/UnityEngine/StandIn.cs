// Stand-in for the Unity player loop: the host's calls to run frames, Unity's messages in their order,
// coroutines, end-of-frame destroys and scene loads. Tests and the example drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<string> buildScenes = new List<string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<(string name, SceneManagement.LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, SceneManagement.LoadSceneMode, AsyncOperation)>();

        /// <summary>Grows by one at each Reset, so that parts with static state can clear it lazily.</summary>
        public static int generation { get; private set; }
        /// <summary>Raised once a frame, after Update and coroutines, with Time already advanced (tweens, agents, videos...).</summary>
        public static event Action onFrame;
        /// <summary>Raised at the start of each frame's OnGUI pass.</summary>
        public static event Action onGUIPass;
        /// <summary>Raised by Reset after the objects are gone.</summary>
        public static event Action onReset;
        /// <summary>Exceptions thrown by the game's messages and coroutines, logged as Unity does.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>A scene object holding T, under parent, wired as the editor would (see Wire); setup runs before Awake.</summary>
        public static T Create<T>(Action<T> setup = null, Transform parent = null, bool active = true) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            var c = go.AddComponent<T>();
            Wire(c);
            setup?.Invoke(c);
            if (active) go.SetActive(true);
            return c;
        }

        /// <summary>Plays the editor's part for a scene object: each null serialized field of a Unity type (a component,
        /// GameObject or Transform) gets a child object holding it, as a scene wires them.</summary>
        public static void Wire(Component c)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) is Object o && o) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    var ft = f.FieldType;
                    if (ft.Assembly != typeof(GameObject).Assembly || ft.IsAbstract || !(typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject))) continue;
                    var child = new GameObject(f.Name, typeof(RectTransform));
                    child.transform.SetParent(c.transform, false);
                    f.SetValue(c, ft == typeof(GameObject) ? child
                        : ft == typeof(Transform) || ft == typeof(RectTransform) ? child.transform
                        : (object)child.AddComponent(ft));
                }
        }

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;
        public static void SetBuildScenes(params string[] names) { buildScenes.Clear(); buildScenes.AddRange(names); }
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        /// <summary>Clears every object, coroutine, scene, resource, PlayerPrefs and the clock.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList().Where(g => !g.destroyed && g.transform.parent == null))
                DestroyNow(go);
            objects.Clear(); coroutines.Clear(); pendingDestroys.Clear(); pendingLoads.Clear();
            sceneBuilders.Clear(); buildScenes.Clear(); resources.Clear(); errors.Clear();
            Time.Reset();
            PlayerPrefs.Clear();
            Random.InitState(12345);
            SceneManagement.SceneManager.Reset();
            generation++;
            onReset?.Invoke();
        }

        public static void RunFrames(int count, float dt = 1f / 60)
        {
            for (int i = 0; i < count; i++) Frame(dt);
        }
        public static void RunSeconds(float seconds, float dt = 1f / 60) => RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4)), dt);
        public static bool RunUntil(Func<bool> done, float maxSeconds = 30f, float dt = 1f / 60)
        {
            for (float t = 0; t < maxSeconds; t += dt)
            {
                if (done()) return true;
                Frame(dt);
            }
            return done();
        }

        /// <summary>
        /// No FixedUpdate or other physics step is ever sent here, while Unity runs FixedUpdate
        /// zero or more times before Update in each frame.
        /// </summary>
        public static void Frame(float dt = 1f / 60)
        {
            Time.Advance(dt);
            var live = LiveBehaviours();
            foreach (var b in live)
                if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
            foreach (var b in live)
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "Update");
            RunCoroutines();
            Guard(onFrame);
            foreach (var b in live)
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "LateUpdate");
            Guard(onGUIPass);
            // OnGUI is sent once a frame here, while Unity sends it once per GUI event, which is
            // at least a layout pass and a repaint pass each frame.
            foreach (var b in LiveBehaviours())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "OnGUI");
            foreach (var p in pendingDestroys.ToList())
                if (p.time <= Time.time) { pendingDestroys.Remove(p); if (!p.target.destroyed) DestroyNow(p.target); }
            SceneManagement.SceneManager.ProcessLoads();
        }

        static void Guard(Action action)
        {
            if (action == null) return;
            foreach (Action a in action.GetInvocationList())
                try { a(); } catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            errors.Add(e);
            Debug.LogException(e);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToList())
                        if (c is MonoBehaviour b && b.awoken) list.Add(b);
            return list;
        }

        internal static IEnumerable<GameObject> Objects() => objects.Where(g => !g.destroyed).ToList();
        internal static void Register(GameObject go) => objects.Add(go);

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        /// <summary>Calls one of Unity's messages (Awake, Start, Update...) on a component, as Unity does: an exception is logged.</summary>
        internal static void Send(object target, string message)
        {
            var m = Message(target.GetType(), message);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb && message == "Start") StartCoroutine(mb, routine);
            }
            catch (Exception e) { Report(e); }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.isEnabled && !b.destroyed && b.gameObject.activeInHierarchy) EnableBehaviour(b);
        }

        internal static void EnableBehaviour(Behaviour b)
        {
            if (b.onEnableCalled) return;
            b.onEnableCalled = true;
            Send(b, "OnEnable");
        }

        internal static void DisableBehaviour(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Send(b, "OnDisable");
        }

        /// <summary>The object has just become active in the hierarchy: Awake or OnEnable down its tree.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
            {
                if (!(c is Behaviour b) || b.destroyed || !go.activeInHierarchy) continue;
                if (!b.awoken) Awaken(b);
                else if (b.isEnabled) EnableBehaviour(b);
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        /// <summary>The object is about to leave the hierarchy's active part: OnDisable down its tree, coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is Behaviour b)
                {
                    DisableBehaviour(b);
                    if (b is MonoBehaviour mb) StopCoroutines(mb, _ => true);
                }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroys.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    go.transform.parent?.children.Remove(go.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is Behaviour b)
                    {
                        DisableBehaviour(b);
                        if (b is MonoBehaviour mb) StopCoroutines(mb, _ => true);
                        if (b.awoken) Send(b, "OnDestroy");
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    if (obj is ScriptableObject so) { Send(so, "OnDisable"); Send(so, "OnDestroy"); }
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) c.Stop();
            coroutines.RemoveAll(c => c.done);
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.stepFrame == Time.frameCount) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (Ready(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded object resumes at the next frame's coroutine pass. Nothing
                // here waits for the end of a frame or for a fixed step, as some of Unity's yield
                // instructions do.
                default: return true;
            }
        }

        static void Step(Coroutine c)
        {
            c.stepFrame = Time.frameCount;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); c.Stop(); return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.Stop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
                return;
            }
        }
    }
}
