using System;
using System.Collections.Generic;

/// <summary>
/// Runs actions one at a time: Add runs an action at once when none is running, else queues it;
/// Over ends the running one (its view closed, or it had nothing to show) and runs the next.
/// </summary>
public class QueueAction : SingletonBase<QueueAction>
{
    public static QueueAction Instance
    {
        get { return GetInstance(); }
    }

    private readonly Queue<Action> _actions = new Queue<Action>();
    private bool _running;

    public void Add(Action action)
    {
        if (action == null)
        {
            return;
        }
        _actions.Enqueue(action);
        if (!_running)
        {
            RunNext();
        }
    }

    public void Over()
    {
        _running = false;
        RunNext();
    }

    private void RunNext()
    {
        if (_actions.Count == 0)
        {
            return;
        }
        _running = true;
        _actions.Dequeue()();
    }
}
