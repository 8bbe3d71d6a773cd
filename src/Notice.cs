/// <summary>
/// Read-only name and payload passed to each NotificationCenter observer.
/// </summary>
public class Notice
{
    public Notice(string name, object body)
    {
        Name = name;
        Body = body;
    }

    public string Name { get; private set; }

    public object Body { get; private set; }
}
