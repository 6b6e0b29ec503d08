using ObteRa.MessageModels.Citizens.Jobs;
using ObteRa.Server;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players are told of the towns' jobs.
/// </summary>
public static class JobsServerService
{
    public static void Send_JobRecipesChanged(UpdateJobRecipesMessage message)
    {
        BaseServer.Instance.SendHostMessage("job-update-job-recipes", message, SyncStrategy.SendToAll);
    }
}
