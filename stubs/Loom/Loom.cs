// Stand-in of Loom (the public-domain Unity threading helper, a global class), not its code:
// RunAsync runs an action on a worker thread; QueueOnMainThread queues one for the main thread,
// where the frame loop runs it: a hidden DontDestroyOnLoad object ("[Loom]") runs the queued
// actions, in order, in its Update. The worker runs one action at a time, in the order given, so
// that callers sharing a single-threaded engine (the combat's JavaScript) never overlap. An action
// that throws is logged.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
    static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
    static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
    static Thread worker;
    static Loom runner;

    public static Thread RunAsync(Action a)
    {
        Ensure();
        lock (work)
        {
            if (worker == null)
            {
                worker = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) Run(action); }) { IsBackground = true, Name = "Loom" };
                worker.Start();
            }
        }
        work.Add(a);
        return worker;
    }

    public static void QueueOnMainThread(Action action)
    {
        Ensure();
        mainThread.Enqueue(action);
    }

    // The runner is made on the main thread, not the worker's; a new world (EngineLoop.Reset) gets
    // a new one.
    static void Ensure()
    {
        if (Thread.CurrentThread == worker || runner != null) return;
        var go = new GameObject("[Loom]");
        DontDestroyOnLoad(go);
        runner = go.AddComponent<Loom>();
    }

    static void Run(Action action)
    {
        try { action(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    void Update()
    {
        var now = new List<Action>();
        while (mainThread.TryDequeue(out var action)) now.Add(action);
        foreach (var action in now) Run(action);
    }
}
