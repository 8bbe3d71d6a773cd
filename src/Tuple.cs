/// <summary>
/// 二维元组
/// </summary>
public class Tuple<T1, T2> : Tuple<T1>
{
    /// <summary>
    /// The constructor is internal, so code outside the assembly makes pairs through Tuple.Create.
    /// </summary>
    internal Tuple(T1 first, T2 second) : base(first)
    {
        Second = second;
    }

    /// <summary>
    /// Private setters fix every element once construction finishes.
    /// </summary>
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

/// <summary>
/// 三维元组
/// </summary>
public class Tuple<T1, T2, T3> : Tuple<T1, T2>
{
    /// <summary>
    /// Each larger arity extends the next smaller one, so a Tuple&lt;T1, T2, T3&gt; can be passed
    /// where a Tuple&lt;T1, T2&gt; is expected.
    /// </summary>
    public Tuple(T1 first, T2 second, T3 third) : base(first, second)
    {
        Third = third;
    }

    public T3 Third { get; private set; }
}

/// <summary>
/// 四维元组
/// </summary>
public class Tuple<T1, T2, T3, T4> : Tuple<T1, T2, T3>
{
    public Tuple(T1 first, T2 second, T3 third, T4 fourth) : base(first, second, third)
    {
        Fourth = fourth;
    }

    public T4 Fourth { get; private set; }
}

/// <summary>
/// 五维元组
/// </summary>
public class Tuple<T1, T2, T3, T4, T5> : Tuple<T1, T2, T3, T4>
{
    public Tuple(T1 first, T2 second, T3 third, T4 fourth, T5 fifth) : base(first, second, third, fourth)
    {
        Fifth = fifth;
    }

    public T5 Fifth { get; private set; }
}

/// <summary>
/// 元组的工厂
/// </summary>
public static class Tuple
{
    /// <summary>
    /// The factory offers pairs only; three to five elements use the public constructors.
    /// </summary>
    public static Tuple<T1, T2> Create<T1, T2>(T1 first, T2 second)
    {
        return new Tuple<T1, T2>(first, second);
    }
}
