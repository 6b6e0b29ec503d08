/*
 * Holds a required construction id and a maximum placement distance defaulting to 5.
 */
namespace Shared.Combat.Spells.Parameters;

public class PlaceConstructionSpellArgs
{
    public required string ConstructionId;
    public int MaxPlacementDistance = 5;
}
