// 替身：Unity 的 Android 接口（AndroidJavaObject、AndroidJavaClass、UnityEngine.Android.Permission）。
// 这里不是 Android：调用什么也不做，返回默认值（返回 Java 对象的调用给一个同样什么都不做的对象）；权限视为已授予。
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string method, params object[] args) { }
        public T Call<T>(string method, params object[] args) => Blank<T>();
        public void CallStatic(string method, params object[] args) { }
        public T CallStatic<T>(string method, params object[] args) => Blank<T>();
        public T Get<T>(string field) => Blank<T>();
        public T GetStatic<T>(string field) => Blank<T>();
        // 没有 Android 宿主：Java 对象的返回值是一个同样什么都不做的对象，其余是默认值
        private static T Blank<T>() =>
            typeof(T) == typeof(AndroidJavaClass) ? (T)(object)new AndroidJavaClass("") : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Microphone = "android.permission.RECORD_AUDIO";
        public const string Camera = "android.permission.CAMERA";
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        /// <summary>
        /// This is always true in this stub, whereas on Android Unity reports whether the user
        /// actually granted the permission.
        /// </summary>
        public static bool HasUserAuthorizedPermission(string permission) => true;
        /// <summary>
        /// No dialog appears here, unlike on Android.
        /// </summary>
        public static void RequestUserPermission(string permission) { }
    }
}
