// 替身：Adventure Creator（AC）：ActionList/ActionListAsset 在帧循环里依次运行其动作，GlobalVariables 按 id 存在内存里，
// KickStarter.actionListManager 停下全部正在跑的动作表；Conversation 的选项显示为按钮，点一个即选定。只含 src/ 调用或覆写的成员，
// 和动作表资源（Resources 下的 .asset 文件，见 AssetFile）用到的 AC 自带动作：Variable: Set/Check、Dialogue: Start conversation、Object: Send message。
// 动作的协议：先调 Run()；返回值是要等的秒数（模拟时间）；动作 isRunning 时，等过后（返回 0 则下一帧）再调 Run()，直到 isRunning 为假，才走下一个动作。
// 走哪一个由 End() 定：接着下一个、停下，或跳到某个序号（AC 的 endAction / skipAction）。
// 枚举（ActionCategory 等）是 app 自己的 src/Assets/Scripts/ACEnums.cs，不在此重写。
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>做完之后：接着下一个、停下，或跳到 skipAction。</summary>
        public ResultAction endAction = ResultAction.Continue;
        public int skipAction = -1;

        /// <summary>下一个动作的序号；-1 表示停下。</summary>
        public virtual int End(int index) => End(index, new ActionEnd { resultAction = endAction, skipAction = skipAction });

        protected static int End(int index, ActionEnd end) =>
            end.resultAction == ResultAction.Stop ? -1 : end.resultAction == ResultAction.Skip ? end.skipAction : index + 1;
    }

    public enum ResultAction { Continue, Stop, Skip, RunCutscene }

    /// <summary>一个出口：接着、停下或跳到某个动作。</summary>
    [System.Serializable]
    public class ActionEnd
    {
        public ResultAction resultAction = ResultAction.Continue;
        public int skipAction = -1;
    }

    public enum VariableType { Boolean, Integer, String }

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
                for (int i = start, next; i >= 0 && i < actions.Count && !stopped; i = next)
                {
                    var a = actions[i];
                    next = i + 1;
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
                    if (!stopped) next = a.End(i);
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

    /// <summary>对话的选项菜单。场景里它的子物体 Option0、Option1……（按钮，带 Text）就是检视面板上设的选项；
    /// Interact 把选项的标签显示在按钮上，点一个即选定（chosen），按钮收起。</summary>
    public class Conversation : MonoBehaviour
    {
        public List<ButtonDialog> options = new List<ButtonDialog>();
        /// <summary>这次选定的选项序号，-1 表示还没选。</summary>
        public int chosen { get; private set; } = -1;

        private void Awake()
        {
            if (options.Count == 0)
                for (int i = 0; transform.Find("Option" + i) != null; i++) options.Add(new ButtonDialog());
        }

        public void Interact()
        {
            chosen = -1;
            for (int i = 0; i < options.Count; i++)
            {
                var button = transform.Find("Option" + i);
                if (button == null) continue;
                int slot = i;
                button.gameObject.SetActive(true);
                var text = button.GetComponentInChildren<UnityEngine.UI.Text>();
                if (text != null) text.text = options[i].label;
                var b = button.GetComponent<UnityEngine.UI.Button>();
                b.onClick.RemoveAllListeners();
                b.onClick.AddListener(() => RunOption(slot));
            }
        }

        public void RunOption(int slot)
        {
            chosen = slot;
            for (int i = 0; i < options.Count; i++) transform.Find("Option" + i)?.gameObject.SetActive(false);
        }
    }

    [System.Serializable]
    public class ButtonDialog
    {
        public string label = "";
    }

    // ---------- AC 自带的动作（动作表资源用到的） ----------

    /// <summary>Variable: Set —— 设一个全局变量。</summary>
    [System.Serializable]
    public class ActionVarSet : Action
    {
        public int variableID;
        public VariableType varType;
        public int intValue;
        public bool boolValue;
        public string stringValue = "";

        public override float Run()
        {
            switch (varType)
            {
                case VariableType.Boolean: GlobalVariables.SetBooleanValue(variableID, boolValue); break;
                case VariableType.Integer: GlobalVariables.SetIntegerValue(variableID, intValue); break;
                default: GlobalVariables.SetStringValue(variableID, AssetFile.ConvertTokens(stringValue)); break;
            }
            return 0f;
        }
    }

    /// <summary>Variable: Check —— 比较一个全局变量，按真假走两个出口。</summary>
    [System.Serializable]
    public class ActionVarCheck : Action
    {
        public int variableID;
        public VariableType varType;
        public IntCondition intCondition;
        public int intValue;
        public BoolValue boolValue = BoolValue.True;
        public string stringValue = "";
        public ActionEnd ifTrue = new ActionEnd();
        public ActionEnd ifFalse = new ActionEnd();
        private bool result;

        public override float Run()
        {
            switch (varType)
            {
                case VariableType.Boolean: result = GlobalVariables.GetBooleanValue(variableID) == (boolValue == BoolValue.True); break;
                case VariableType.String: result = GlobalVariables.GetStringValue(variableID) == stringValue; break;
                default:
                    int v = GlobalVariables.GetIntegerValue(variableID);
                    result = intCondition == IntCondition.EqualTo ? v == intValue : intCondition == IntCondition.NotEqualTo ? v != intValue
                           : intCondition == IntCondition.LessThan ? v < intValue : v > intValue;
                    break;
            }
            return 0f;
        }

        public override int End(int index) => End(index, result ? ifTrue : ifFalse);
    }

    /// <summary>Dialogue: Start conversation —— 显示场景里的对话选项，等用户选一个，再走那个选项的出口。</summary>
    [System.Serializable]
    public class ActionConversation : Action
    {
        public List<ActionEnd> endings = new List<ActionEnd>();
        private Conversation conversation;

        public override float Run()
        {
            if (!isRunning)
            {
                // This stub takes the first Conversation found in the scene, unlike Adventure
                // Creator's Start conversation action, which uses the Conversation assigned to the
                // action.
                conversation = Object.FindObjectOfType<Conversation>();
                conversation.Interact();
                isRunning = true;
                return defaultPauseTime;
            }
            if (conversation.chosen < 0) return defaultPauseTime;
            isRunning = false;
            return 0f;
        }

        public override int End(int index) =>
            conversation.chosen < endings.Count ? End(index, endings[conversation.chosen]) : index + 1;
    }

    /// <summary>Object: Send message —— 对场景里名为 objectName 的物体上的组件调用 customMessage 方法。
    /// 替身里参数由资源给出（parameters，按方法的参数类型转换，字符串里的 [var:N] 换成全局变量 N）；AC 本身至多带一个整数。</summary>
    [System.Serializable]
    public class ActionSendMessage : Action
    {
        public string objectName = "";
        public string customMessage = "";
        public List<string> parameters = new List<string>();

        public override float Run()
        {
            var go = GameObject.Find(objectName);
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                var m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == customMessage && x.GetParameters().Count(p => !p.IsOptional) <= parameters.Count && x.GetParameters().Length >= parameters.Count);
                if (m == null) continue;
                var ps = m.GetParameters();
                var args = ps.Select((p, i) => i < parameters.Count ? AssetFile.Convert(AssetFile.ConvertTokens(parameters[i]), p.ParameterType) : p.DefaultValue).ToArray();
                m.Invoke(c, args);
                return 0f;
            }
            Debug.LogWarning("Object: Send message: no method " + customMessage + " on " + objectName);
            return 0f;
        }
    }

    /// <summary>动作表资源文件：Resources 下的 PATH.asset，是 JSON：{"type":"AC.ActionListAsset","actions":[{"type":"AC.ActionStop","stop":true}, ...]}；
    /// 每个对象按 "type" 建，其余键按字段名填（枚举写名字）。</summary>
    public static class AssetFile
    {
        public static ScriptableObject Read(string file)
        {
            var o = (ScriptableObject)Build(Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file)));
            o.name = System.IO.Path.GetFileNameWithoutExtension(file);
            return o;
        }

        private static object Build(Newtonsoft.Json.Linq.JObject j)
        {
            var type = System.AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)j["type"])).First(t => t != null);
            var o = System.Activator.CreateInstance(type, true);
            foreach (var p in j.Properties().Where(p => p.Name != "type"))
            {
                var f = type.GetField(p.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (f == null) { Debug.LogWarning("no field " + p.Name + " in " + type.Name); continue; }
                if (f.FieldType == typeof(List<Action>))
                    f.SetValue(o, p.Value.Select(x => x.Type == Newtonsoft.Json.Linq.JTokenType.Null ? null : (Action)Build((Newtonsoft.Json.Linq.JObject)x)).ToList());
                else
                    f.SetValue(o, p.Value.ToObject(f.FieldType));
            }
            return o;
        }

        /// <summary>AC 的文字记号：[var:N] 换成全局变量 N 的值。</summary>
        public static string ConvertTokens(string text) =>
            System.Text.RegularExpressions.Regex.Replace(text ?? "", @"\[var:(\d+)\]", m =>
            {
                int id = int.Parse(m.Groups[1].Value);
                var s = GlobalVariables.GetStringValue(id);
                return s != "" ? s : GlobalVariables.GetIntegerValue(id).ToString();
            });

        internal static object Convert(string value, System.Type type) =>
            type.IsEnum ? System.Enum.Parse(type, value) : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
