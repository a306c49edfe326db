// 替身：Unity 的帧循环。Unity 在此不运行；FrameLoop 代替它发出生命周期消息（Awake、OnEnable、Start、
// FixedUpdate、Update、LateUpdate、OnDisable、OnDestroy）、推进协程、Invoke 与模拟时间。播放器和测试调用 FrameLoop.Step() 走一帧。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives simulated frames in place of Unity's player loop. Step advances Time, loads a pending
    /// scene, then calls Start, FixedUpdate and Update. It then runs invokes and coroutines,
    /// OnFrame, the 2D physics step and LateUpdate, then end-of-frame coroutines and deferred
    /// destroys. Refresh sends Awake, OnEnable and OnDisable, tracking each behaviour in sets, and
    /// is held back while Suspend is in force. Clone rebuilds a tree with lifecycle suspended, then
    /// remaps references into the copy.
    /// </summary>
    public static class FrameLoop
    {
        /// <summary>每帧推进的模拟时间（秒）。</summary>
        public static float FrameStep = 0.1f;
        /// <summary>每帧末尾调用（DOTween 替身在此推进补间）。</summary>
        public static event Action<float, float> OnFrame;
        internal static bool creatingAsset;
        private static int suspended;
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> enabledCalled = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOp;

        private class InvokeEntry { public MonoBehaviour owner; public string method; public Action action; public float due; public float repeat; }

        // ---------- 对象登记 ----------
        internal static void Register(GameObject go) { roots.Add(go); }
        internal static List<GameObject> Roots() => roots.Where(r => !r.destroyed).ToList();

        internal static IEnumerable<GameObject> Walk(Transform t, bool includeInactive)
        {
            if (t == null || t.gameObject.destroyed) yield break;
            if (!includeInactive && !t.gameObject.activeInHierarchy) yield break;
            yield return t.gameObject;
            foreach (var c in t.children.ToList())
                foreach (var g in Walk(c, includeInactive)) yield return g;
        }

        internal static IEnumerable<Component> LiveComponents(bool includeInactive) =>
            Roots().SelectMany(r => Walk(r.transform, includeInactive)).SelectMany(g => g.components.ToList()).Where(c => !c.destroyed);

        internal static void ParentChanged(Transform t, bool wasRoot)
        {
            if (t.gameObject.isAsset) return;
            if (t._parent != null && wasRoot) roots.Remove(t.gameObject);
            else if (t._parent == null && !wasRoot && !t.gameObject.destroyed) roots.Add(t.gameObject);
            Refresh(t.gameObject);
        }

        // ---------- 生命周期 ----------
        /// <summary>搭建场景时暂停生命周期消息；Resume 时统一发出。</summary>
        public static void Suspend() { suspended++; }
        public static void Resume() { if (--suspended == 0) foreach (var r in Roots()) Refresh(r); }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour m) Refresh(m);
        }

        internal static void Refresh(GameObject go)
        {
            if (suspended > 0 || go.isAsset) return;
            foreach (var g in Walk(go.transform, true).ToList())
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) Refresh(m);
        }

        internal static void Refresh(MonoBehaviour m)
        {
            if (suspended > 0 || m.destroyed || m.gameObject == null) return;
            if (m.gameObject.activeInHierarchy && awoken.Add(m)) CallMessage(m, "Awake", null);
            bool live = m.isActiveAndEnabled;
            if (live && enabledCalled.Add(m)) CallMessage(m, "OnEnable", null);
            else if (!live && enabledCalled.Remove(m))
            {
                CallMessage(m, "OnDisable", null);
                if (!m.gameObject.activeInHierarchy) coroutines.RemoveAll(c => c.owner == m);
            }
        }

        internal static void MarkDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

        /// <summary>
        /// A Transform is destroyed by destroying its whole GameObject, unlike Unity, which refuses
        /// to destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var all = Walk(go.transform, true).ToList();
                foreach (var g in all)
                    foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) DestroyBehaviour(m);
                foreach (var g in all) { foreach (var c in g.components) c.destroyed = true; g.destroyed = true; }
                go.transform._parent?.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                if (c is MonoBehaviour m) DestroyBehaviour(m);
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        private static void DestroyBehaviour(MonoBehaviour m)
        {
            if (enabledCalled.Remove(m)) CallMessage(m, "OnDisable", null);
            if (awoken.Remove(m)) CallMessage(m, "OnDestroy", null);
            started.Remove(m);
            coroutines.RemoveAll(c => c.owner == m);
            invokes.RemoveAll(i => i.owner == m);
        }

        // ---------- 反射调用 ----------
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var mi)) return mi;
            for (var k = t; k != null && mi == null; k = k.BaseType)
                mi = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[(t, name)] = mi;
            return mi;
        }

        /// <summary>按名字调用组件的方法，像 Unity 一样：异常只记入日志，不打断帧循环。</summary>
        public static object CallMessage(MonoBehaviour m, string name, object arg)
        {
            var mi = FindMethod(m.GetType(), name);
            if (mi == null) return null;
            try
            {
                var r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && (name == "Start" || name == "OnEnable" || name == "Awake")) StartCoroutine(m, e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }

        // ---------- 协程 ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine };
            if (routine == null) { c.done = true; return c; }
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator e, string name)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (c == co || (e != null && c.root == e) || (name != null && c.methodName == name))).ToList())
            { c.done = true; coroutines.Remove(c); }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        private static void Advance(Coroutine c)
        {
            try
            {
                while (!c.done)
                {
                    var top = c.stack.Peek();
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); }
                        continue;
                    }
                    var cur = top.Current;
                    if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                    c.waitingOn = cur;
                    c.waitStart = Time.time;
                    c.waitStartReal = Time.unscaledTime;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds w: return Time.time - c.waitStart >= w.seconds;
                case WaitForSecondsRealtime w: return Time.unscaledTime - c.waitStartReal >= w.waitTime;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return !endOfFrame;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed) { coroutines.Remove(c); continue; }
                if (!c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); c.done = true; continue; }
                if ((c.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                if (Ready(c, endOfFrame)) Advance(c);
            }
        }

        // ---------- Invoke ----------
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        internal static void Schedule(float t, Action a) => invokes.Add(new InvokeEntry { action = a, due = Time.time + t, repeat = -1 });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Any(i => i.owner == owner && (method == null || i.method == method));

        private static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.due <= Time.time + 1e-4f).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                if (i.action != null) { i.action(); continue; }
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.owner.isActiveAndEnabled || i.repeat <= 0) CallMessage(i.owner, i.method, null);
            }
        }

        // ---------- 帧 ----------
        private static float fixedTime;

        /// <summary>走一帧。</summary>
        public static void Step()
        {
            // Each frame advances by the fixed FrameStep, and the FixedUpdate loop below catches
            // up without a cap like Unity's Time.maximumDeltaTime.
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameStep;
            Time.unscaledTime += FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameStep;
            if (pendingScene != null) SceneManager.DoLoad();
            var live = LiveComponents(false).OfType<MonoBehaviour>().Where(m => m.isActiveAndEnabled).ToList();
            foreach (var m in live)
                if (m.isActiveAndEnabled && started.Add(m)) CallMessage(m, "Start", null);
            // FixedUpdate：本帧的模拟时间里每满一个 Time.fixedDeltaTime 一次，在 Update 之前
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; fixedTime -= Time.fixedDeltaTime)
                foreach (var m in live)
                    if (m.isActiveAndEnabled) CallMessage(m, "FixedUpdate", null);
            foreach (var m in live)
                if (m.isActiveAndEnabled) CallMessage(m, "Update", null);
            RunInvokes();
            RunCoroutines(false);
            OnFrame?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            Physics2D.Step();
            foreach (var m in live)
                if (m.isActiveAndEnabled) CallMessage(m, "LateUpdate", null);
            RunCoroutines(true);
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>走帧直到条件成立（最多 maxFrames 帧），返回条件是否成立。</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        /// <summary>清空一切对象与状态（测试之间用）。</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            awoken.Clear(); enabledCalled.Clear(); started.Clear();
            pendingScene = null; pendingSceneOp = null; suspended = 0;
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0f; Time.frameCount = 0; Time.timeScale = 1f;
            SceneManager.ResetScenes();
            Application.ResetQuit();
        }

        // ---------- 实例化 ----------
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original is GameObject go) return CloneTree(go, parent, worldStays);
            if (original is Component comp)
            {
                var map = new Dictionary<object, object>();
                var root = CloneTree(comp.gameObject, parent, worldStays, map);
                return (Object)map[comp];
            }
            // Other objects get a shallow memberwise copy, so reference fields are shared, unlike
            // Unity, which copies them through serialization.
            var mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            var copy = (Object)mc.Invoke(original, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, bool worldStays, Dictionary<object, object> map = null)
        {
            map = map ?? new Dictionary<object, object>();
            Suspend();
            bool asset = creatingAsset; creatingAsset = false;
            GameObject root;
            try
            {
                root = CreateCopies(src, map);
                root.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, worldStays);
            }
            finally { creatingAsset = asset; }
            suspended--;
            if (suspended == 0) Refresh(root);
            return root;
        }

        private static GameObject CreateCopies(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            g.activeSelfFlag = src.activeSelfFlag;
            map[src] = g;
            var st = (RectTransform)src.transform; var dt = (RectTransform)g.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta; dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = g;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CreateCopies(child.gameObject, map);
                roots.Remove(cg);
                cg.transform._parent = dt;
                dt.children.Add(cg.transform);
            }
            return g;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            bool stub = src.GetType().Assembly == typeof(FrameLoop).Assembly;
            for (var t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Fields declared in stub types are copied whether serialized or not, so their
                // runtime state carries over, unlike Unity, which copies only serialized data.
                bool stubType = t.Assembly == typeof(FrameLoop).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!stubType && !IsSerialized(f)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        /// <summary>Unity 的序列化规则：public 或带 [SerializeField] 的实例字段，且未标 [NonSerialized]。</summary>
        public static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        private static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            // Events come back empty, dropping both persistent and code-added calls, unlike
            // Unity's Instantiate, which keeps serialized persistent calls.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType(), true);
            if (v is Array arr && !(v is string))
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(Remap(arr.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) nl.Add(Remap(x, map));
                return nl;
            }
            // Any other object, such as an instance of a [Serializable] class, stays shared
            // between original and copy, unlike Unity, which deep-copies serialized class fields.
            return v;
        }
    }
}
