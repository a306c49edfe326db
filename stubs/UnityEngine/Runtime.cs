// 替身：UnityEngine 的运行时服务（Time、Debug、协程的 yield 指令、Application、PlayerPrefs、Screen、Input、SystemInfo、JsonUtility）。
// 路径都在一个根文件夹下，由环境变量 UNITY_ROOT 指定（默认为当前目录下的 unity-root）。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// Always equal to time in this stub, whereas Unity restarts it when a scene loads.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Equals time here; in Unity it advances in fixedDeltaTime steps.
        /// </summary>
        public static float fixedTime => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>日志写到标准错误（播放器的标准输出只打印画面）；UNITY_LOG=0 时不写。</summary>
        public static bool enabled = Environment.GetEnvironmentVariable("UNITY_LOG") != "0";
        public static event Application.LogCallback logged;
        private static void Write(LogType type, object msg)
        {
            var s = msg?.ToString() ?? "Null";
            logged?.Invoke(s, "", type);
            if (enabled) Console.Error.WriteLine("[" + type + "] " + s);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void Break() { }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float waitStart, waitStartReal;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        private readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0f;
        /// <summary>
        /// Nothing in this stub reads this flag, whereas Unity holds a scene load at progress 0.9
        /// while it is false.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// A handler added after Complete has run is never called here, whereas Unity calls a
        /// handler added to an already finished operation at once; RequestUserAuthorization returns
        /// such a finished operation.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, Unknown = 43 }

    public static class Application
    {
        /// <summary>所有文件夹的根：环境变量 UNITY_ROOT，默认 ./unity-root。</summary>
        public static string Root
        {
            get
            {
                var r = Environment.GetEnvironmentVariable("UNITY_ROOT");
                return Path.GetFullPath(string.IsNullOrEmpty(r) ? "unity-root" : r);
            }
        }
        private static string Dir(string name) { var d = Path.Combine(Root, name).Replace('\\', '/'); Directory.CreateDirectory(d); return d; }
        public static string dataPath => Dir("Data");
        public static string persistentDataPath => Dir("Persistent");
        public static string streamingAssetsPath => Dir("StreamingAssets");
        public static string temporaryCachePath => Dir("Temp");
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// These are fixed strings here; Unity takes them from the player settings.
        /// </summary>
        public static string productName => "Program";
        public static string companyName => "Program";
        public static string identifier => "com.program.app";
        public static string unityVersion => "2019.4";
        public static bool isPlaying => true;
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        /// <summary>
        /// Fixed here, whereas Unity reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Application.Quit 被调用且没有被 wantsToQuit 拦下时为真；播放器见此退出。</summary>
        public static bool HasQuit { get; internal set; }
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived { add => Debug.logged += value; remove => Debug.logged -= value; }
        /// <summary>替身里只有一个线程：与 logMessageReceived 同时收到每条日志。</summary>
        public static event LogCallback logMessageReceivedThreaded { add => Debug.logged += value; remove => Debug.logged -= value; }
        public static void Quit() => Quit(0);
        public static void Quit(int code)
        {
            if (quittingNow || HasQuit) return;
            if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(f => !f())) return;
            cancelled = false;
            quittingNow = true;
            try { foreach (var m in FrameLoop.LiveComponents(true).OfType<MonoBehaviour>().ToList()) FrameLoop.CallMessage(m, "OnApplicationQuit", null); }
            finally { quittingNow = false; }
            if (cancelled) return;
            quitting?.Invoke();
            HasQuit = true;
        }
        private static bool cancelled, quittingNow;
        /// <summary>旧接口：在 OnApplicationQuit 里调用时取消这次退出。</summary>
        public static void CancelQuit() { cancelled = true; }
        /// <summary>
        /// This only logs the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { var op = new AsyncOperation(); op.Complete(); return op; }
        /// <summary>桌面平台不询问用户：总是已授权（Unity 只在 WebGL、iOS、Android 上询问），有没有摄像头另看 WebCamTexture.devices。</summary>
        public static bool HasUserAuthorization(UserAuthorization mode) => true;
        internal static void ResetQuit() { HasQuit = false; wantsToQuit = null; quitting = null; cancelled = quittingNow = false; }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> data;
        private static string FilePath => Path.Combine(Application.Root, "PlayerPrefs.json");
        private static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                    data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return data;
            }
        }
        /// <summary>重新从文件读（测试换根文件夹后用）。</summary>
        public static void Reload() { data = null; }
        public static void Save() { Directory.CreateDirectory(Application.Root); File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented)); }
        /// <summary>
        /// Every setter here rewrites the whole file at once, whereas Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static void SetInt(string key, int value) { Data[key] = (long)value; Save(); }
        public static void SetFloat(string key, float value) { Data[key] = (double)value; Save(); }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string def) => Data.TryGetValue(key, out var v) && v is string s ? s : def;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int def) => Data.TryGetValue(key, out var v) && v is long l ? (int)l : def;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float def) => Data.TryGetValue(key, out var v) && v is double d ? (float)d : def;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class Caching
    {
        /// <summary>
        /// This returns true without clearing anything; Unity deletes the cached content.
        /// </summary>
        public static bool ClearCache() => true;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public struct Resolution { public int width, height, refreshRate; }

    /// <summary>鼠标指针：只记是否显示。</summary>
    public static class Cursor { public static bool visible { get; set; } = true; }

    public static class Screen
    {
        /// <summary>
        /// Settable here, while Unity's width and height are read-only; SetResolution below only
        /// stores the values.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
    }

    public static class SystemInfo
    {
        /// <summary>设备号：环境变量 UNITY_DEVICE_ID，默认 "device-0"。</summary>
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? "device-0";
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => "Windows 10";
        public static DeviceType deviceType => DeviceType.Desktop;
        /// <summary>
        /// These hardware values are fixed; Unity reads them from the device.
        /// </summary>
        public static int systemMemorySize => 8192;
    }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public int fingerId; public Vector2 position; public Vector2 deltaPosition; public TouchPhase phase; }

    /// <summary>键盘与鼠标：播放器按命令按下某键，持续一帧。</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        /// <summary>
        /// Settable here but read-only in Unity; only code that sets it changes its value.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported => false;
        public static int touchCount => 0;
        public static Touch GetTouch(int i) => default(Touch);
        public static bool multiTouchEnabled { get; set; }
        /// <summary>在下一帧里按下一个键。</summary>
        public static void Press(KeyCode key) { down.Add(key); }
        internal static void EndFrame() { down.Clear(); }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// This reads the same set as GetKeyDown, so a pressed key counts as down, held and
        /// released in the same frame, whereas Unity reports the release on a later frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Names are matched to enum member names ignoring case, so "space" or "a" work, but a
        /// Unity name such as "left shift" gives false, and "1" parses as the number 1 rather than
        /// Alpha1.
        /// </summary>
        public static bool GetKeyDown(string key) => Enum.TryParse<KeyCode>(key, true, out var k) && down.Contains(k);
        public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButton(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool anyKeyDown => down.Count > 0;
        public static bool anyKey => down.Count > 0;
        /// <summary>
        /// Axes always read zero here, and typed text is always empty.
        /// </summary>
        public static float GetAxis(string axis) => 0f;
        public static float GetAxisRaw(string axis) => 0f;
        public static string inputString => "";
    }

    /// <summary>Unity 的 JsonUtility：交给 Newtonsoft.Json，按 Unity 的字段规则（public 或 [SerializeField] 的字段，
    /// 可序列化的类型），读入后像 Unity 一样把空的字符串、列表和可序列化的类填成空值而不是 null。</summary>
    public static class JsonUtility
    {
        private class UnityFields : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType) =>
                Fields(objectType).Cast<System.Reflection.MemberInfo>().ToList();
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms); p.Readable = p.Writable = true; return p;
            }
        }
        private static IEnumerable<System.Reflection.FieldInfo> Fields(Type t) =>
            t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
             .Where(f => FrameLoop.IsSerialized(f) && Serializable(f.FieldType));
        private static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            // Every type in the UnityEngine namespace counts as serializable here, whereas Unity's
            // JsonUtility handles only some of them, such as vectors and colors.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
        }
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields(), NullValueHandling = NullValueHandling.Include, ObjectCreationHandling = ObjectCreationHandling.Replace };
        /// <summary>
        /// A list or array given at the top level is written as a JSON array here, whereas Unity's
        /// JsonUtility writes an empty object for it.
        /// </summary>
        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(Filled(obj, 0), settings);
        public static string ToJson(object obj, bool pretty) => obj == null ? "" : JsonConvert.SerializeObject(Filled(obj, 0), pretty ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try { return Filled(JsonConvert.DeserializeObject(json, type, settings), 0); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
        public static void FromJsonOverwrite(string json, object target) { JsonConvert.PopulateObject(json, target, settings); Filled(target, 0); }

        private static object Filled(object o, int depth)
        {
            if (o == null || depth > 7) return o;
            if (o is System.Collections.IList list) { foreach (var x in list) if (x != null && !x.GetType().IsValueType) Filled(x, depth + 1); return o; }
            var t = o.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return o;
            foreach (var f in Fields(t))
            {
                var v = f.GetValue(o);
                if (v == null)
                {
                    var ft = f.FieldType;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && depth < 7) v = Activator.CreateInstance(ft);
                    if (v != null) f.SetValue(o, v);
                }
                if (v != null && !(v is string) && !f.FieldType.IsPrimitive && !(v is Object))
                {
                    var nv = Filled(v, depth + 1);
                    if (f.FieldType.IsValueType) f.SetValue(o, nv);
                }
            }
            return o;
        }
    }
}
