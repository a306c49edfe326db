// 替身：Unity 的资源与组件（Resources、TextAsset、Sprite、Texture2D、AudioClip、AudioSource、Camera、Canvas、AssetBundle）。
// Resources 读 UNITY_ROOT/Resources 下的文件，其次是程序目录下随构建带的 Resources/；缺少的美术资源（图片、声音、字体）是以路径命名的空白占位；
// 预制体不写出来，加载为同名的空白 GameObject；代码看进去的预制体在其 Resources 路径上有布局文件（<路径>.prefab），按它搭出子对象。AssetBundle 把包文件当作 zip 读其中的命名资源。
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        private byte[] encoded = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// This keeps the bytes without decoding them, leaves width and height unchanged and always
        /// returns true, unlike Unity, which decodes PNG or JPG data, resizes the texture to match
        /// and returns false for data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) { encoded = data ?? new byte[0]; return true; }
        /// <summary>
        /// This returns whatever bytes LoadImage received, even JPG data, rather than encoding the
        /// pixels as Unity does.
        /// </summary>
        public byte[] EncodeToPNG() => encoded;
        public byte[] EncodeToJPG() => encoded;
        public byte[] EncodeToJPG(int quality) => encoded;
        public void Apply() { }
        /// <summary>
        /// Pixels always read as white and writes are ignored here, unlike Unity, which stores the
        /// pixels.
        /// </summary>
        public Color GetPixel(int x, int y) => Color.white;
        public Color[] GetPixels() => Enumerable.Repeat(Color.white, width * height).ToArray();
        public void SetPixel(int x, int y, Color c) { }
        public void SetPixels(Color[] c) { }
        public void ReadPixels(Rect r, int x, int y) { }
        public static Texture2D whiteTexture => new Texture2D(1, 1);
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int w, int h, int depth) { width = w; height = h; }
        public static RenderTexture active { get; set; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// This uses the rect size as world units, unlike Unity, which divides by pixels per unit
        /// (100 by default); the pixelsPerUnit argument of Create is ignored.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width, rect.height));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
        internal static Sprite Blank(string name) => new Sprite { name = name, texture = new Texture2D(1, 1) { name = name }, rect = new Rect(0, 0, 1, 1) };
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; }
        public Material(Shader s) { shader = s; }
        public Material(Material m) { shader = m?.shader; color = m?.color ?? Color.white; }
        public void SetFloat(string n, float v) { }
        public void SetColor(string n, Color c) { }
        public void SetTexture(string n, Texture t) { }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; set; }
    }
    /// <summary>
    /// This never returns null, unlike Unity, which gives null for a shader name it cannot find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string n) => new Shader { name = n }; }

    public class Font : Object { public Font() { } public Font(string n) { name = n; } }

    public class AudioClip : Object
    {
        private float[] samplesData;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 16000;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, samplesData = new float[lengthSamples * channels] };
        public bool GetData(float[] data, int offset) { if (samplesData != null) Array.Copy(samplesData, offset, data, 0, Math.Min(data.Length, samplesData.Length - offset)); return true; }
        public bool SetData(float[] data, int offset) { if (samplesData != null) Array.Copy(data, 0, samplesData, offset, Math.Min(data.Length, samplesData.Length - offset)); return true; }
        /// <summary>占位声音：长一秒的静音。</summary>
        internal static AudioClip Blank(string name) => Create(name, 16000, 1, 16000, false);
    }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class AudioSource : Behaviour
    {
        private float startedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        /// <summary>
        /// Setting time is ignored here, while Unity seeks the clip to that position.
        /// </summary>
        public float time { get => isPlaying ? Time.time - startedAt : 0f; set { } }
        /// <summary>放音占用剪辑的时长（模拟时间）。</summary>
        public bool isPlaying => startedAt >= 0f && clip != null && (loop || Time.time - startedAt < clip.length);
        public void Play() { startedAt = Time.time; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }
        public void Stop() { startedAt = -1f; }
        /// <summary>
        /// Pause clears the start time the same way Stop does, and UnPause does nothing, so
        /// playback cannot resume here, unlike Unity, where UnPause continues from the paused
        /// position.
        /// </summary>
        public void Pause() { startedAt = -1f; }
        public void UnPause() { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
        /// <summary>输出到的混音组；场景里设过的一组（这里是一个空白组）。</summary>
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; } = new Audio.AudioMixerGroup { name = "Master" };
    }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        /// <summary>
        /// This returns the first Camera found, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Both conversions return the point unchanged, unlike Unity, which projects through the
        /// camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        /// <summary>正交摄像机：过屏幕点、沿视线方向（+z）的射线。</summary>
        public Ray ScreenPointToRay(Vector3 p) { var o = ScreenToWorldPoint(p); return new Ray(new Vector3(o.x, o.y, transform.position.z), Vector3.forward); }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 p) => ScreenToViewportPoint(p);
        public void Render() { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
    public class CanvasRenderer : Component { }
    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; public int sortingOrder { get; set; }
        /// <summary>世界空间的包围盒：以物体位置为中心，一个单位大小乘以缩放。</summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(Vector3.one, transform.lossyScale));
    }
    public class Renderer : Component
    {
        private Material _material;
        public bool enabled { get; set; } = true;
        /// <summary>Unity 的 material 第一次读时给出本渲染器自己的材质。</summary>
        public Material material { get => _material ?? (_material = new Material((Shader)null)); set => _material = value; }
        public int sortingOrder { get; set; }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// This ignores the camera and always returns true, unlike Unity, which casts a ray through
        /// the camera onto the rectangle's plane and returns false when the ray misses that plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        private static readonly Dictionary<string, ScriptableObject> assets = new Dictionary<string, ScriptableObject>();
        private static readonly string[] textExts = { "", ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
        public static string Folder => Path.Combine(Application.Root, "Resources");
        /// <summary>应用随构建带的 Resources（程序所在目录下的 Resources/），在根文件夹的 Resources/ 之后查找。</summary>
        public static string BuiltFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        internal static string FindFile(string dir, string path) =>
            textExts.Select(e => Path.Combine(dir, path + e)).FirstOrDefault(File.Exists);

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var name = Path.GetFileName(path);
            if (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // 资源文件（ScriptableObject，如 AC 的动作表）：PATH.asset，读一次，之后给同一个对象
                var asset = new[] { Folder, BuiltFolder }.Select(d => Path.Combine(d, path + ".asset")).FirstOrDefault(File.Exists);
                if (asset != null)
                {
                    if (!assets.TryGetValue(asset, out var so)) assets[asset] = so = AC.AssetFile.Read(asset);
                    return so;
                }
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var f = FindFile(Folder, path) ?? FindFile(BuiltFolder, path);
                if (f != null) return new TextAsset(name, File.ReadAllBytes(f));
                if (type == typeof(TextAsset)) return null;
            }
            // A missing sprite, texture, clip, font, material, video or mixer comes back as a
            // blank placeholder, and any other missing type comes back as an empty prefab object,
            // unlike Unity, which returns null for a path it cannot find.
            var art = Placeholder(name, type);
            if (art != null) return art;
            return Prefab(path, type == typeof(Object) ? typeof(GameObject) : type);
        }

        /// <summary>缺少的美术资源：以名字命名的空白占位。</summary>
        public static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Sprite)) return Sprite.Blank(name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Blank(name);
            if (type == typeof(Font)) return new Font(name);
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Video.VideoClip)) return new Video.VideoClip { name = name };
            if (type == typeof(Audio.AudioMixer)) return new Audio.AudioMixer { name = name };
            return null;
        }

        /// <summary>宿主（播放器）在布局搭好后填上预制体组件的序列化字段，如同 Unity 里存好的预制体。</summary>
        public static Action<string, GameObject> PrefabBuilder;

        /// <summary>预制体：同名的空白 GameObject（组件类型则挂上该组件），不在场景里。</summary>
        internal static Object Prefab(string path, Type type)
        {
            var key = path + "|" + type.FullName;
            if (prefabs.TryGetValue(key, out var p) && p != null) return p;
            FrameLoop.creatingAsset = true;
            try
            {
                var go = new GameObject(Path.GetFileName(path), true);
                Object result = go;
                var layout = new[] { Folder, BuiltFolder }.Select(d => Path.Combine(d, path + ".prefab")).FirstOrDefault(File.Exists);
                if (layout != null) Layout(go, File.ReadAllLines(layout));
                if (typeof(Component).IsAssignableFrom(type)) result = go.GetComponent(type) ?? go.AddComponent(type);
                PrefabBuilder?.Invoke(path, go);
                prefabs[key] = result;
                return result;
            }
            finally { FrameLoop.creatingAsset = false; }
        }

        /// <summary>布局文件：一行一个子对象 "子/路径=组件,组件"（同场景表），末尾 "!" 起初不显示，路径为空的行给根对象加组件，"@tag=标签" 给根对象设标签。
        /// 搭好后，应用组件的空序列化字段连到与字段同名（不分大小写）的子对象上的同类组件，如 Unity 检视面板里连的那样。</summary>
        private static void Layout(GameObject root, string[] lines)
        {
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.EndsWith("=[]")) continue;
                if (line.StartsWith("@tag=")) { root.tag = line.Substring(5); continue; }
                var inactive = line.EndsWith("!");
                var parts = line.TrimEnd('!').Split('=');
                var t = root.transform;
                foreach (var name in parts[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var next = t.Find(name);
                    if (next == null) { var g = new GameObject(name, true); g.transform.SetParent(t, false); next = g.transform; }
                    t = next;
                }
                if (parts.Length > 1)
                    foreach (var type in parts[1].Split(',').Select(n => ComponentType(n.Trim())).Where(x => x != null))
                        if (t.gameObject.GetComponent(type) == null) t.gameObject.AddComponent(type);
                if (inactive) t.gameObject.SetActive(false);
            }
            var all = root.GetComponentsInChildren<Transform>(true);
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Assembly != typeof(Object).Assembly))
                for (var ct = c.GetType(); ct != null && ct != typeof(MonoBehaviour); ct = ct.BaseType)
                    foreach (var f in ct.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        if (!FrameLoop.IsSerialized(f) || !typeof(Object).IsAssignableFrom(f.FieldType) || (f.GetValue(c) as Object) != null) continue;
                        var child = all.FirstOrDefault(x => string.Equals(x.name, f.Name, StringComparison.OrdinalIgnoreCase));
                        if (child == null) continue;
                        f.SetValue(c, f.FieldType == typeof(GameObject) ? child.gameObject : (object)child.GetComponent(f.FieldType));
                    }
        }

        private static Type ComponentType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        /// <summary>
        /// Only Folder is searched here. Only TextAsset gets real contents, and other types get
        /// placeholders named after the files.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => typeof(T) == typeof(TextAsset) ? new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f))
                                                            : Placeholder(Path.GetFileNameWithoutExtension(f), typeof(T)))
                .OfType<T>().ToArray();
        }
        /// <summary>
        /// This returns only text assets, unlike Unity, which returns loaded assets of every type.
        /// </summary>
        public static Object[] LoadAll(string path) => LoadAll<TextAsset>(path);
        /// <summary>
        /// The asset is loaded synchronously and the request is already complete when it is
        /// returned, unlike Unity, which loads in the background.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { var r = new ResourceRequest { asset = Load<T>(path) }; r.Complete(); return r; }
        public static ResourceRequest LoadAsync(string path) => LoadAsync<Object>(path);
        /// <summary>
        /// Nothing is freed here, while Unity unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var r = new AsyncOperation(); r.Complete(); return r; }
        public static void UnloadAsset(Object o) { }
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } public Object[] allAssets { get; internal set; } }

    /// <summary>包文件当作 zip 读：每个条目是一个命名资源（文本与字节资源按内容读出，其余为占位）。</summary>
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return LoadFromMemory(File.ReadAllBytes(path), Path.GetFileName(path));
        }
        public static AssetBundle LoadFromMemory(byte[] bytes) => LoadFromMemory(bytes, "bundle");
        private static AssetBundle LoadFromMemory(byte[] bytes, string name)
        {
            var ab = new AssetBundle { name = name };
            try
            {
                // The bundle is read as a zip archive, unlike Unity, which reads its own
                // AssetBundle format; bytes that are not a zip give an error and null.
                using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries.Where(e => e.Name.Length > 0))
                        using (var s = e.Open()) { var ms = new MemoryStream(); s.CopyTo(ms); ab.entries[e.FullName] = ms.ToArray(); }
            }
            catch (InvalidDataException) { Debug.LogError("Failed to read data for the AssetBundle '" + name + "'."); return null; }
            loaded.Add(ab);
            return ab;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; r.Complete(); return r; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] bytes) { var r = new AssetBundleCreateRequest { assetBundle = LoadFromMemory(bytes) }; r.Complete(); return r; }
        /// <summary>
        /// This only empties the list, while Unity unloads the bundle data and, when asked, the
        /// objects loaded from it.
        /// </summary>
        public static void UnloadAllAssetBundles(bool unloadAllObjects) => loaded.Clear();
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loaded.ToList();

        private string Key(string n) =>
            entries.Keys.FirstOrDefault(k => string.Equals(k, n, StringComparison.OrdinalIgnoreCase))
            ?? entries.Keys.FirstOrDefault(k => string.Equals(Path.GetFileNameWithoutExtension(k), Path.GetFileNameWithoutExtension(n), StringComparison.OrdinalIgnoreCase));
        public bool Contains(string n) => Key(n) != null;
        public string[] GetAllAssetNames() => entries.Keys.ToArray();
        public T LoadAsset<T>(string n) where T : Object => (T)LoadAsset(n, typeof(T));
        public Object LoadAsset(string n) => LoadAsset(n, typeof(Object));
        public Object LoadAsset(string n, Type type)
        {
            var k = Key(n);
            if (k == null) return null;
            var shortName = Path.GetFileNameWithoutExtension(k);
            // Asking for Object yields the raw bytes as a TextAsset here, while Unity returns the
            // stored asset in its real type.
            if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(shortName, entries[k]);
            if (type == typeof(Texture2D)) { var t = new Texture2D(1, 1) { name = shortName }; t.LoadImage(entries[k]); return t; }
            if (type == typeof(Video.VideoClip)) return new Video.VideoClip { name = shortName, length = Mp4Length(entries[k]) ?? 1.0 };
            return Resources.Placeholder(shortName, type) ?? Resources.Prefab(name + "/" + k, type);
        }
        /// <summary>MP4 文件的时长：moov/mvhd 盒里的 duration / timescale（秒）；不是 MP4 则为 null。</summary>
        private static double? Mp4Length(byte[] b)
        {
            for (int i = 4; i + 28 <= b.Length; i++)
                if (b[i] == 'm' && b[i + 1] == 'v' && b[i + 2] == 'h' && b[i + 3] == 'd')
                {
                    Func<int, long> u32 = o => ((long)b[o] << 24) | ((long)b[o + 1] << 16) | ((long)b[o + 2] << 8) | b[o + 3];
                    Func<int, long> u64 = o => (u32(o) << 32) | u32(o + 4);
                    bool v1 = b[i + 4] == 1;
                    long scale = v1 ? u32(i + 24) : u32(i + 16);
                    long duration = v1 ? u64(i + 28) : u32(i + 20);
                    return scale > 0 ? (double?)((double)duration / scale) : null;
                }
            return null;
        }
        public T[] LoadAllAssets<T>() where T : Object => entries.Keys.Select(k => LoadAsset(k, typeof(T))).OfType<T>().ToArray();
        public Object[] LoadAllAssets() => LoadAllAssets<Object>();
        public Object[] LoadAllAssets(Type t) => entries.Keys.Select(k => LoadAsset(k, t)).ToArray();
        public AssetBundleRequest LoadAssetAsync<T>(string n) where T : Object { var r = new AssetBundleRequest { asset = LoadAsset<T>(n) }; r.Complete(); return r; }
        public AssetBundleRequest LoadAllAssetsAsync() { var r = new AssetBundleRequest { allAssets = LoadAllAssets() }; r.Complete(); return r; }
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }
    }

    public class AssetBundleManifest : Object
    {
        /// <summary>
        /// These always return empty arrays, unlike Unity, which lists the bundles and dependencies
        /// recorded in the manifest.
        /// </summary>
        public string[] GetAllAssetBundles() => new string[0];
        public string[] GetAllDependencies(string name) => new string[0];
        public string[] GetDirectDependencies(string name) => new string[0];
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }
}

// 替身：Unity 的混音器（AudioMixer 的暴露参数，AudioMixerGroup）。
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
    public class AudioMixer : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> values = new System.Collections.Generic.Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted and remembered, unlike Unity, which returns false for a parameter
        /// the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        /// <summary>
        /// This returns false until SetFloat has stored the name, while Unity returns the current
        /// value of any exposed parameter.
        /// </summary>
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
