/*
 * Request data naming a single job by its id.
 */
namespace ObteRa.MessageModels.Jobs;

public class GetJobMessage
{
    public Guid JobId;
}
