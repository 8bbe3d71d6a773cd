/// <summary>
/// 对象值。
/// </summary>
public class ObjectValue<T>
{
    /// <summary>
    /// 对象标识。
    /// </summary>
    public T obj { get; set; }

    /// <summary>
    /// 值。
    /// </summary>
    public int value { get; set; }
}
