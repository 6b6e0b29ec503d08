/*
 * Base definition of a citizen type: id, base entity guid, icon and default stat values keyed by
 * name.
 */
namespace ObteRa.Data.DataModels;

public class CitizenData
{
    public required string Id;

    public Guid BaseEntityGuid;

    public required string IconId;

    public required Dictionary<string, float> DefaultStats;
}
