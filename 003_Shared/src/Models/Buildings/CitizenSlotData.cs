using Microsoft.Xna.Framework;

namespace Shared.Models.Buildings;

/// <summary>
/// One worker place of a building: the job it takes and where the worker stands.
/// </summary>
public class CitizenSlotData(string jobId, Vector3 position, SpawnLocation spawnLocation)
{
    public readonly string JobId = jobId;
    public readonly Vector3 Position = position;
    public readonly SpawnLocation SpawnLocation = spawnLocation;
}
