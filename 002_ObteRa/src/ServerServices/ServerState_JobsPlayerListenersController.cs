namespace ObteRa.ServerServices;

/// <summary>
/// The players that listen to a job, and hear of its changes.
/// </summary>
public static class ServerState_JobsPlayerListenersController
{
    /// <summary>
    /// The job is gone: nobody listens to it any more.
    /// </summary>
    public static void RemoveJob(Guid jobId)
    {
        ServerRunState.JobsPlayerListeners.Remove(jobId);
    }
}
