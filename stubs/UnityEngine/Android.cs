// 替身：Unity 的 Android 接口（AndroidJavaObject、AndroidJavaClass、UnityEngine.Android.Permission）。
// 这里不是 Android：调用什么也不做，返回默认值；权限视为已授予。
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string method, params object[] args) { }
        public T Call<T>(string method, params object[] args) => default(T);
        public void CallStatic(string method, params object[] args) { }
        public T CallStatic<T>(string method, params object[] args) => default(T);
        public T Get<T>(string field) => default(T);
        public T GetStatic<T>(string field) => default(T);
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
        public static bool HasUserAuthorizedPermission(string permission) => true;
        public static void RequestUserPermission(string permission) { }
    }
}
