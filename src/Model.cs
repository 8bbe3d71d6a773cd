/// <summary>
/// 数据
/// </summary>
public class Model
{
    public Model()
    {
    }

    /// <summary>
    /// Calls observers registered under name in the shared NotificationCenter, synchronously.
    /// </summary>
    public void Notify(string name, object body = null)
    {
        NotificationCenter.GetInstance().Notify(name, body);
    }
}
