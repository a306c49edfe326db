// 替身：UnityEngine.SceneManagement。LoadScene 在下一帧开始时销毁未保留的对象、设置当前场景并发出 sceneLoaded；
// 播放器（example/）经 SceneBuilder 按场景表搭出该场景的对象。场景序号取自 SceneManager.BuildScenes。
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Scene
    {
        private readonly string _name;
        private readonly int _index;
        internal Scene(string name, int index) { _name = name; _index = index; }
        public string name => _name;
        public int buildIndex => _index;
        public bool isLoaded => _name != null;
        public bool IsValid() => _name != null;
        public string path => "Assets/Scenes/" + _name + ".unity";
        /// <summary>
        /// Every Scene value gives the same roots here, including the scene from a previous load,
        /// unlike Unity, which returns only the roots belonging to that scene.
        /// </summary>
        public GameObject[] GetRootGameObjects() => FrameLoop.Roots().Where(r => !r.keep).ToArray();
        /// <summary>
        /// Two scenes compare equal when their names match, whereas Unity compares scene handles.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) => a._name == b._name;
        public static bool operator !=(Scene a, Scene b) => a._name != b._name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>构建设置里的场景表（序号即下标）；播放器填写。</summary>
        public static List<string> BuildScenes = new List<string>();
        private static Scene active;
        private static LoadSceneMode pendingMode;
        /// <summary>宿主（播放器）搭建场景对象的回调：在生命周期消息之前调用，之后才发出 sceneLoaded。</summary>
        public static Action<string> SceneBuilder;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// At most one scene is ever counted here, unlike Unity, where additively loaded scenes add
        /// to the count.
        /// </summary>
        public static int sceneCount => active.IsValid() ? 1 : 0;
        public static int sceneCountInBuildSettings => BuildScenes.Count;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => active.name == name ? active : default(Scene);
        /// <summary>
        /// The index is ignored and the active scene comes back, unlike Unity, which throws for an
        /// index out of range.
        /// </summary>
        public static Scene GetSceneAt(int i) => active;
        public static bool SetActiveScene(Scene s) { active = s; return true; }

        private static string NameOf(int index)
        {
            if (index < 0 || index >= BuildScenes.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
            return BuildScenes[index];
        }

        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(int index) => LoadScene(NameOf(index));
        public static void LoadScene(int index, LoadSceneMode mode) => LoadScene(NameOf(index), mode);
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            FrameLoop.pendingScene = name;
            pendingMode = mode;
            FrameLoop.pendingSceneOp = null;
        }
        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(NameOf(index));
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            LoadScene(name, mode);
            return FrameLoop.pendingSceneOp = new AsyncOperation();
        }
        /// <summary>
        /// Completes at once without removing any objects or raising sceneUnloaded, unlike Unity,
        /// which unloads the scene over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string name) { var op = new AsyncOperation(); op.Complete(); return op; }
        public static AsyncOperation UnloadSceneAsync(Scene s) => UnloadSceneAsync(s.name);

        internal static void DoLoad()
        {
            var name = FrameLoop.pendingScene; var op = FrameLoop.pendingSceneOp;
            FrameLoop.pendingScene = null; FrameLoop.pendingSceneOp = null;
            var old = active;
            if (pendingMode == LoadSceneMode.Single)
            {
                foreach (var r in FrameLoop.Roots().Where(r => !r.keep)) FrameLoop.DestroyNow(r);
                if (old.IsValid()) sceneUnloaded?.Invoke(old);
            }
            active = new Scene(name, BuildScenes.IndexOf(name));
            activeSceneChanged?.Invoke(old, active);
            FrameLoop.Suspend();
            try { SceneBuilder?.Invoke(name); }
            finally { FrameLoop.Resume(); }
            sceneLoaded?.Invoke(active, pendingMode);
            op?.Complete();
        }

        internal static void ResetScenes() { active = default(Scene); }
    }
}
