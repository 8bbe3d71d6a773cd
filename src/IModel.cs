/// <summary>
/// A row of the client's data: each column is handed over by name.
/// </summary>
public interface IModel
{
    void SetValueForKey(string key, object val);
}
