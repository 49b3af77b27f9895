// Stand-in for the Unity player's runtime: the frame loop, the lifecycle messages, coroutines,
// Invoke, Destroy, Instantiate, scenes and prefabs. The host (example/) registers the scene and
// prefab builders and calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal bool endOfFrame, done;
        internal object waitOn;
        internal int steppedFrame;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class UnityPlayer
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static List<Behaviour> heldAwake;
        internal static bool buildingTemplate;
        internal static string pendingScene;
        internal static AsyncOperation pendingOperation;
        internal static string activeScene = "";
        internal static int activeSceneIndex = -1;

        /// <summary>Exceptions thrown by the scripts, logged as Unity would and kept for the host.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        static readonly Queue<Action> pointerEvents = new Queue<Action>();
        /// <summary>The host's pointer actions, delivered in the next frame after Start, as the event system would.</summary>
        public static void QueuePointer(Action action) => pointerEvents.Enqueue(action);

        /// <summary>Set by Application.Quit: the host ends after the frame.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, int buildIndex, Action build) => scenes[name] = (buildIndex, build);
        public static void RegisterPrefab(string resourcePath, Func<GameObject> build) => prefabBuilders[resourcePath] = build;
        public static IEnumerable<string> SceneNames => scenes.OrderBy(s => s.Value.index).Select(s => s.Key);
        internal static string SceneName(int index) => scenes.FirstOrDefault(s => s.Value.index == index).Key;
        internal static int SceneIndex(string name) => scenes.TryGetValue(name, out var s) ? s.index : -1;

        /// <summary>The prefab template under its Resources path, built once, outside any scene.</summary>
        public static GameObject Prefab(string resourcePath)
        {
            if (prefabs.TryGetValue(resourcePath, out GameObject go)) return go;
            if (!prefabBuilders.TryGetValue(resourcePath, out var build)) return null;
            go = Template(build);
            go.name = resourcePath.Split('/').Last();
            return prefabs[resourcePath] = go;
        }

        /// <summary>Builds an inactive-in-effect template outside any scene, for Instantiate: a prefab, or a scene's spawn template.</summary>
        public static GameObject Template(Func<GameObject> build)
        {
            bool was = buildingTemplate;
            buildingTemplate = true;
            try { return build(); }
            finally { buildingTemplate = was; }
        }

        /// <summary>Forgets every object, scene state, timer and input: a new start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); coroutines.Clear(); pointerEvents.Clear(); invokes.Clear(); destroyQueue.Clear(); prefabs.Clear();
            Exceptions.Clear();
            pendingScene = null; pendingOperation = null; activeScene = ""; activeSceneIndex = -1;
            QuitRequested = false;
            Time.Reset();
            Input.ResetAll();
            SceneManager.ClearListeners();
            Physics.Reset();
            AnimationEvents.Reset();
            RenderTexture.Taken.Clear();
            Photon.Pun.PhotonNetwork.Reset();
            FMODUnity.RuntimeManager.Reset();
        }

        internal static void Register(GameObject go) { if (go.kind != ObjectKind.Template) objects.Add(go); }
        public static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed && o.kind != ObjectKind.Template).ToList();

        static bool Live(GameObject go) => !go.destroyed && go.kind != ObjectKind.Template;

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!Live(c.gameObject) || !c.gameObject.activeInHierarchy) return;
            if (heldAwake != null) { heldAwake.Add(b); return; }
            Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awakened)
            {
                b.awakened = true;
                if (b is MonoBehaviour m) Send(m, "Awake");
            }
            if (b.isEnabled && b is MonoBehaviour e && !b.destroyed) Send(e, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!Live(go)) return;
            var all = new List<GameObject>();
            Subtree(go, all);
            foreach (GameObject o in all)
            {
                if (o != go && !o.activeSelf) continue;
                foreach (Component c in o.components.ToList())
                {
                    if (!(c is Behaviour b) || c.destroyed) continue;
                    if (nowActive) { if (heldAwake != null) heldAwake.Add(b); else Wake(b); }
                    else
                    {
                        if (b.awakened && b.isEnabled && b is MonoBehaviour m) Send(m, "OnDisable");
                        coroutines.RemoveAll(r => r.owner == b);
                    }
                }
            }
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.children.ToList())
                if (c.gameObject.activeSelf) Subtree(c.gameObject, into);
        }

        /// <summary>Calls a message by name on a script, whatever its access; returns whether it exists.</summary>
        public static bool Send(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo mi = Find(target.GetType(), method, args.Length);
            if (mi == null && args.Length > 0) { mi = Find(target.GetType(), method, 0); args = new object[0]; }
            if (mi == null) return false;
            try { mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); Exceptions.Add(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); Exceptions.Add(e); }
            return true;
        }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo mi)) return mi;
            for (Type t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[(type, name, argCount)] = mi;
        }

        static IEnumerable<MonoBehaviour> Running() =>
            LiveObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => !b.destroyed && b.isEnabled && b.awakened).ToList();

        static void Call(string message, Func<MonoBehaviour, bool> when = null)
        {
            foreach (MonoBehaviour b in Running())
                if (!b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy && (when == null || when(b)))
                    Send(b, message);
        }

        /// <summary>One frame, in the order of GUIDE.md.</summary>
        public static void Frame()
        {
            Time.Advance();
            LoadPendingScene();
            Photon.Pun.PhotonNetwork.Dispatch();
            FMODUnity.RuntimeManager.Step();
            foreach (MonoBehaviour b in Running())
                if (!b.started && !b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            while (pointerEvents.Count > 0) pointerEvents.Dequeue()();
            // Physics steps once per frame with the frame's deltaTime and FixedUpdate is never
            // sent, whereas Unity runs FixedUpdate and physics on a fixed timestep, possibly
            // several times in one frame.
            Physics.Step();
            AI.NavMeshAgent.Step();
            Video.VideoPlayer.Step();
            Call("Update", b => b.started);
            Cinemachine.CinemachineVirtualCamera.Step();
            StepCoroutines(false);
            RunInvokes();
            Call("LateUpdate", b => b.started);
            AnimationEvents.Run();
            RenderImages();
            StepCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>The renderer's part: OnRenderImage on the scripts of every enabled camera.</summary>
        static void RenderImages()
        {
            foreach (Camera cam in Camera.allCameras)
                foreach (MonoBehaviour m in cam.GetComponents<MonoBehaviour>())
                    if (m.isActiveAndEnabled && m.started)
                        Send(m, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 24) { name = "CameraTarget" }, cam.targetTexture);
        }

        // ---- scenes ----
        internal static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            AsyncOperation op = pendingOperation;
            pendingScene = null; pendingOperation = null;
            DestroyObjects(LiveObjects().Where(o => o.kind == ObjectKind.Scene && o.transform.parent == null).ToList());
            objects.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            activeScene = name;
            activeSceneIndex = SceneIndex(name);
            heldAwake = new List<Behaviour>();
            try { scenes[name].build(); }
            finally
            {
                var held = heldAwake;
                heldAwake = null;
                foreach (Behaviour b in held) Wake(b);
            }
            if (op != null) { op.isDone = true; op.progress = 1; }
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!"); return co; }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = Time.frameCount;
            co.endOfFrame = false; co.waitOn = null; co.resumeAt = 0;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Exceptions.Add(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine other: co.waitOn = other; return;
                    case AsyncOperation op: co.waitOn = op; return;
                    default: return;
                }
            }
            co.done = true;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.endOfFrame != endOfFrame) continue;
                if (!endOfFrame && co.steppedFrame == Time.frameCount) continue;
                if (co.resumeAt > Time.time) continue;
                if (co.waitOn is Coroutine c && !c.done) continue;
                if (co.waitOn is AsyncOperation op && !op.isDone) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) => invokes.Add((owner, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.at > Time.time || !inv.owner.gameObject.activeInHierarchy) continue;
                int i = invokes.IndexOf(inv);
                if (i < 0) continue;
                if (inv.repeat > 0) invokes[i] = (inv.owner, inv.method, inv.at + Math.Max(inv.repeat, Time.deltaTime), inv.repeat);
                else invokes.RemoveAt(i);
                Send(inv.owner, inv.method);
            }
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        static void RunDestroys()
        {
            foreach (var d in destroyQueue.ToList())
            {
                if (d.at > Time.time) continue;
                destroyQueue.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
            objects.RemoveAll(o => o.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform falls to the last branch and only flags it as destroyed,
            // whereas Unity refuses and logs an error.
            if (obj is GameObject go) DestroyObjects(new List<GameObject> { go });
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Objects go with their hierarchies: OnDisable reaches every enabled script of them before
        /// any gets OnDestroy, children first.</summary>
        static void DestroyObjects(List<GameObject> roots)
        {
            var all = new List<GameObject>();
            void Add(GameObject o) { foreach (Transform child in o.transform.children.ToList()) Add(child.gameObject); all.Add(o); }
            roots.ForEach(Add);
            var scripts = all.SelectMany(o => o.components.ToList().Select(c => (c, active: o.activeInHierarchy))).ToList();
            foreach (var (c, active) in scripts)
                if (active && c is MonoBehaviour m && m.awakened && m.isEnabled && !m.destroyed) Send(m, "OnDisable");
            foreach (var (c, _) in scripts) DestroyComponent(c, false);
            foreach (GameObject o in all) o.destroyed = true;
            foreach (GameObject root in roots) root.transform.parentTransform?.children.Remove(root.transform);
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour m && m.awakened && Live(c.gameObject))
            {
                if (active && m.isEnabled) Send(m, "OnDisable");
                Send(m, "OnDestroy");
            }
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, Action<GameObject> prepare = null)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original;
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component from, Component to)>();
            bool was = buildingTemplate;
            buildingTemplate = parent != null && parent.gameObject.kind == ObjectKind.Template;
            GameObject copy;
            try { copy = CopyObject(source, map, pairs); }
            finally { buildingTemplate = was; }
            copy.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            prepare?.Invoke(copy);
            if (Live(copy) && copy.activeInHierarchy)
            {
                var all = new List<GameObject>();
                Subtree(copy, all);
                foreach (GameObject o in all)
                    foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
                        if (heldAwake != null) heldAwake.Add(b); else Wake(b);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActiveQuiet(source.activeSelf);
            map[source] = copy;
            Transform st = source.transform;
            if (st.GetType() != typeof(Transform)) copy.ReplaceTransform((Transform)Activator.CreateInstance(st.GetType(), true));
            pairs.Add((st, copy.transform));
            map[st] = copy.transform;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = copy;
                copy.components.Add(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CopyObject(child.gameObject, map, pairs);
                cc.transform.parentTransform = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool engine = from.GetType().Assembly == typeof(UnityPlayer).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(UnityPlayer).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && (f.FieldType == typeof(List<Transform>))) continue;
                    // Public fields count as copied here whatever their type, so a public
                    // Dictionary, which Unity does not serialize and would leave at its initial
                    // value in the clone, is handed over to the copy.
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField));
                    if (!serialized && !own && !engine) continue;
                    if (f.IsInitOnly) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
            if (from is Behaviour fb) ((Behaviour)to).isEnabled = fb.isEnabled;
        }

        internal static object MapValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case string _: return value;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(MapValue(na.GetValue(i), map), i);
                    return na;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object e in l) nl.Add(MapValue(e, map));
                    return nl;
                case Events.UnityEventBase ev: return ev.CloneMapped(map);
                // Plain class instances come back as the same reference, so original and clone
                // share them, whereas Unity gives the clone its own copy of a serializable class
                // field.
                default: return value;
            }
        }
    }
}
