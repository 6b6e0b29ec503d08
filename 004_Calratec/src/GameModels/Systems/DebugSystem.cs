/*
 * Lets any thread queue an action that runs, in queue order, on whichever thread calls Update;
 * actions enqueued during the drain run in the same call.
 */
using System.Collections.Concurrent;

namespace Calratec.GameModels.Systems;

public static class DebugSystem
{
    private static readonly ConcurrentQueue<Action> SyncQueue = new ();
    
    public static void Update()
    {
        while (SyncQueue.TryDequeue(out Action action))
        {
            action();
        }
    }

    public static void Queue(Action action)
    {
        SyncQueue.Enqueue(action);
    }
}
