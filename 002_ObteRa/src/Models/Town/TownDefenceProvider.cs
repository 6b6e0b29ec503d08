/*
 * A defence source: a construction type, its value and a spawn id.
 */
using Shared.Models.Construction;

namespace ObteRa.Models.Town;

public struct TownDefenceProvider
{
    public ConstructionType Type;
    public int Value;
    public Guid SpawnId;
}
