/*
 * Message data naming a job, and whether to stop listening on its citizen as well.
 */
namespace ObteRa.MessageModels.Jobs;

public class StopListeningOnJobMessage
{
    public Guid JobId;
    public bool StopListeningOnCitizen;
}
