/*
 * Holds only the required id of the crop to place.
 */
namespace Shared.Combat.Spells.Parameters;

public class PlaceCropSpellArgs
{
    public required string CropId;
}
