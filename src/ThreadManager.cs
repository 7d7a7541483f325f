using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Runs work on a pool thread and hands actions back to the main thread, where Update runs them
/// in the order they were queued.
/// </summary>
public class ThreadManager : Singleton<ThreadManager>
{
    private readonly List<Action> _queue = new List<Action>();

    public void RunAsync(Action action)
    {
        ThreadPool.QueueUserWorkItem(state => action());
    }

    public void QueueOnMainThread(Action action)
    {
        lock (_queue)
        {
            _queue.Add(action);
        }
    }

    private void Update()
    {
        Action[] actions;
        lock (_queue)
        {
            if (_queue.Count == 0)
            {
                return;
            }
            actions = _queue.ToArray();
            _queue.Clear();
        }
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i]();
        }
    }
}
