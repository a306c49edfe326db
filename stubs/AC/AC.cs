// 替身：Adventure Creator（AC）：ActionList/ActionListAsset 在帧循环里依次运行其动作，GlobalVariables 按 id 存在内存里，
// KickStarter.actionListManager 停下全部正在跑的动作表；Conversation 只有选项的标签。只含 src/ 调用或覆写的成员。
// 动作的协议：先调 Run()；返回值是要等的秒数（模拟时间）；动作 isRunning 时，等过后（返回 0 则下一帧）再调 Run()，直到 isRunning 为假，才走下一个动作。
// 枚举（ActionCategory 等）是 app 自己的 src/Assets/Scripts/ACEnums.cs，不在此重写。
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    /// <summary>动作的基类。app 的自定义动作在构造函数里设 isDisplayed、category、title、description，并覆写 Run。</summary>
    [System.Serializable]
    public class Action : ScriptableObject
    {
        public bool isDisplayed;
        public ActionCategory category;
        public string title = "";
        public string description = "";
        /// <summary>为真时，动作表等过 Run 的返回时间后再调 Run。</summary>
        public bool isRunning;
        /// <summary>“还在等，过一会儿再问我”的间隔（秒）。</summary>
        protected float defaultPauseTime = 0.1f;

        /// <summary>运行（或继续运行）动作，返回要等的秒数；0 表示这一步已完。</summary>
        public virtual float Run() => 0f;
    }

    /// <summary>场景里的动作表（组件）：协程挂在自己身上，随场景卸载而停。</summary>
    public class ActionList : MonoBehaviour
    {
        public List<Action> actions = new List<Action>();

        public void Interact() => RunFromIndex(0);
        public void RunFromIndex(int index) => KickStarter.actionListManager.Run(this, actions, index, this);
    }

    /// <summary>资源文件里的动作表：在跨场景保留的隐藏对象上运行。</summary>
    public class ActionListAsset : ScriptableObject
    {
        public List<Action> actions = new List<Action>();

        public void Interact() => RunFromIndex(0);
        public void RunFromIndex(int index) => KickStarter.actionListManager.Run(this, actions, index, AssetRunner.Get);
    }

    /// <summary>替资源动作表跑协程的隐藏对象（像 AC 常驻的引擎对象，切场景不销毁）。</summary>
    internal class AssetRunner : MonoBehaviour
    {
        private static AssetRunner instance;
        internal static AssetRunner Get
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("_ACActionListRunner") { hideFlags = HideFlags.HideAndDontSave };
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AssetRunner>();
                }
                return instance;
            }
        }
    }

    /// <summary>记下正在跑的动作表；同一张表再跑时先停下旧的那次（AC 默认不让同一张表并行）。</summary>
    public class ActionListManager
    {
        private readonly List<ListRun> running = new List<ListRun>();

        public void KillAllLists()
        {
            foreach (var r in running.ToArray()) r.Stop();
            running.Clear();
        }

        internal void Run(Object owner, List<Action> actions, int index, MonoBehaviour host)
        {
            foreach (var r in running.FindAll(r => ReferenceEquals(r.owner, owner))) { r.Stop(); running.Remove(r); }
            var run = new ListRun { owner = owner, actions = actions ?? new List<Action>(), host = host };
            running.Add(run);
            run.coroutine = host.StartCoroutine(run.Steps(Mathf.Max(0, index), () => running.Remove(run)));
        }

        /// <summary>动作表的一次运行。</summary>
        private class ListRun
        {
            public Object owner;
            public List<Action> actions;
            public MonoBehaviour host;
            public Coroutine coroutine;
            private bool stopped;

            public void Stop()
            {
                stopped = true;
                if (coroutine != null && host != null) host.StopCoroutine(coroutine);
            }

            public IEnumerator Steps(int start, System.Action finished)
            {
                for (int i = start; i < actions.Count && !stopped; i++)
                {
                    var a = actions[i];
                    if (a == null) continue;
                    a.isRunning = false;
                    if (!TryRun(a, out float wait)) break;
                    while (!stopped)
                    {
                        if (wait > 0f) yield return new WaitForSeconds(wait);
                        else if (a.isRunning) yield return null;
                        if (stopped || !a.isRunning) break;
                        if (!TryRun(a, out wait)) { stopped = true; break; }
                    }
                }
                finished();
            }

            /// <summary>像 Unity 一样：动作抛出的异常记入日志，这张表就此停下。</summary>
            private bool TryRun(Action a, out float wait)
            {
                try { wait = a.Run(); return true; }
                catch (System.Exception e) { Debug.LogException(e); wait = 0f; stopped = true; return false; }
            }
        }
    }

    public static class KickStarter
    {
        public static ActionListManager actionListManager { get; } = new ActionListManager();
    }

    /// <summary>全局变量，按 id 存在内存里。整数与布尔同存一个值（真为 1），像 AC 的变量那样；没设过的读作 0、false、""。</summary>
    public static class GlobalVariables
    {
        private static readonly Dictionary<int, int> values = new Dictionary<int, int>();
        private static readonly Dictionary<int, string> texts = new Dictionary<int, string>();

        public static void SetIntegerValue(int id, int value, bool synchronise = true) => values[id] = value;
        public static int GetIntegerValue(int id, bool synchronise = true) => values.TryGetValue(id, out var v) ? v : 0;
        public static void SetBooleanValue(int id, bool value, bool synchronise = true) => values[id] = value ? 1 : 0;
        public static bool GetBooleanValue(int id, bool synchronise = true) => GetIntegerValue(id) != 0;
        public static void SetStringValue(int id, string value, bool synchronise = true) => texts[id] = value;
        public static string GetStringValue(int id, bool synchronise = true) => texts.TryGetValue(id, out var v) ? v ?? "" : "";
    }

    /// <summary>对话：app 只改它选项的标签（ActionSetChoiceLabels）。</summary>
    public class Conversation : MonoBehaviour
    {
        public List<ButtonDialog> options = new List<ButtonDialog>();
    }

    [System.Serializable]
    public class ButtonDialog
    {
        public string label = "";
    }
}
