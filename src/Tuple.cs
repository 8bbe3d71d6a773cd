/// <summary>
/// 二维元组
/// </summary>
public class Tuple<T1, T2> : Tuple<T1>
{
    /// <summary>
    /// Internal constructors limit creation to this assembly; values are read-only afterwards.
    /// </summary>
    internal Tuple(T1 first, T2 second) : base(first)
    {
        Second = second;
    }

    public T2 Second { get; private set; }
}

/// <summary>
/// 泛型元组
/// </summary>
public class Tuple<T1>
{
    internal Tuple(T1 first)
    {
        First = first;
    }

    public T1 First { get; private set; }
}
