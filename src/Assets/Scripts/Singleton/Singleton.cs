/// <summary>
/// 普通类的单例基类：Singleton&lt;T&gt;.Instance 或 T.Instance 取得唯一实例
/// </summary>
public class Singleton<T> where T : new()
{
    /// <summary>
    /// Each closed type, such as Singleton&lt;A&gt;, has its own static field, so every T gets a
    /// separate instance.
    /// </summary>
    private static T instance;

    public static T Instance
    {
        get
        {
            // The instance is built lazily on first access with T's parameterless constructor.
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
