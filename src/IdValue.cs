/// <summary>
/// Generic pair of an integer id and a value, both set by the constructor.
/// </summary>
public class IdValue<T>
{
    public IdValue(int id,T value)
    {
        this.id = id;
        this.value = value;
    }

    public int id { get; set; }
    public T value { get; set; }
}
