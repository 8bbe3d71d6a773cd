/*
 * Shared registry that maps notification names to multicast delegates and is created on the first
 * GetInstance call. AddObserver combines handlers under a name, so adding one twice calls it
 * twice. Notify wraps name and body in a Notice and calls the handlers in the order they were
 * added, ignoring unknown names. RemoveObserver drops the key once its last handler is gone.
 */
using System.Collections.Generic;

/// <summary>
/// 通知中心
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter _instance;
    private Dictionary<string, NotificationHandler> _handlers;

    private NotificationCenter()
    {
        _handlers = new Dictionary<string, NotificationHandler>();
    }

    public static NotificationCenter GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NotificationCenter();
        }
        return _instance;
    }

    public void AddObserver(string name, NotificationHandler handler)
    {
        if (_handlers.ContainsKey(name))
        {
            _handlers[name] += handler;
        }
        else
        {
            _handlers[name] = handler;
        }
    }

    public void RemoveObserver(string name, NotificationHandler handler)
    {
        // Precondition: name must have an entry, or the indexer throws KeyNotFoundException.
        _handlers[name] -= handler;
        if (_handlers[name] == null)
        {
            _handlers.Remove(name);
        }
    }

    public void Notify(string name, object body)
    {
        if (_handlers.ContainsKey(name))
        {
            _handlers[name](new Notice(name, body));
        }
    }
}
