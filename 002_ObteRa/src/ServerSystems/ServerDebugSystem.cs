using System.Collections.Concurrent;

namespace ObteRa.ServerSystems;

/// <summary>
/// What the client's debug tools ask the server to do: queued from any thread, run by the
/// server's own loop at its next update, so the game state is never changed in the middle of one.
/// </summary>
public static class ServerDebugSystem
{
    private static readonly ConcurrentQueue<Action> SyncQueue = new();

    public static void Update()
    {
        while (SyncQueue.TryDequeue(out Action? action))
        {
            action();
        }
    }

    public static void Queue(Action action)
    {
        SyncQueue.Enqueue(action);
    }
}
