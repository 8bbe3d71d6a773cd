/// <summary>
/// Firebase 的启动。这个版本不带 Firebase SDK，所以只记下启动。
/// </summary>
public static class FireBaseManager
{
    public static void Start()
    {
        Log.Debug("FireBaseManager.Start");
    }
}
