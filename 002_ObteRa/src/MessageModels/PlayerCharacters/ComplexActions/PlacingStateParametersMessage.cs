/*
 * Placing parameters, all optional: a construction id, a crop id, an item icon id and a structure
 * type.
 */
using Shared.Models;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class PlacingStateParametersMessage
{
    public string? ConstructionId;
    public string? CropId;
    public string? PlacingItemIconId;
    public WorldTile.StructureType? Structure;
}
