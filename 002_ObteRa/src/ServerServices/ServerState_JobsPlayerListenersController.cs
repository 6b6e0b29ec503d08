using ObteRa.Server.Network;

namespace ObteRa.ServerServices;

/// <summary>
/// The players that listen to a job, and hear of its changes.
/// </summary>
public static class ServerState_JobsPlayerListenersController
{
    public static void AddListener(Guid jobId, ConnectedPeer peer)
    {
        ServerRunState.JobsPlayerListeners.TryAdd(jobId, []);
        ServerRunState.JobsPlayerListeners[jobId].Add(peer);
    }

    public static void RemoveListener(Guid jobId, ConnectedPeer peer)
    {
        ServerRunState.JobsPlayerListeners.GetValueOrDefault(jobId)?.Remove(peer);
    }

    /// <summary>
    /// The job is gone: nobody listens to it any more.
    /// </summary>
    public static void RemoveJob(Guid jobId)
    {
        ServerRunState.JobsPlayerListeners.Remove(jobId);
    }
}
