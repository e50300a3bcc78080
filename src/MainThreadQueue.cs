using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Other threads queue work here, and Update runs it on the main thread.
/// </summary>
public class MainThreadQueue : MonoBehaviour
{
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();

    // The method that enqueues actions
    public static void ExecuteOnMainThread(Action action)
    {
        lock (_executionQueue)
        {
            _executionQueue.Enqueue(action);
        }
    }

    // The Unity Update method, runs on the main thread
    private void Update()
    {
        // Actions run while the lock is held, so an action that enqueues from another thread waits
        // until the queue is drained; one that enqueues from this thread runs in the same frame.
        lock (_executionQueue)
        {
            while (_executionQueue.Count > 0)
            {
                var action = _executionQueue.Dequeue();
                action?.Invoke();
            }
        }
    }
}
