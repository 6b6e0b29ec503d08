using ObteRa.Models;

namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// The water and fuel sources that a job's building draws from.
/// </summary>
public class GetSourcesResponse
{
    public List<SourceModel> InfrastructureSources = new();
}
