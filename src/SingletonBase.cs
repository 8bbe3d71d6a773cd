/// <summary>
/// 公共的单利类
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonBase<T> where T : new()
{
    protected static T s_Instance;

    public static T GetInstance()
    {
        // Creates T with its parameterless constructor on the first call, then returns that same
        // cached instance.
        if (s_Instance == null)
        {
            s_Instance = new T();
        }
        return s_Instance;
    }
}
