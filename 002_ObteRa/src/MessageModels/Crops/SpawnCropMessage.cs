/*
 * Spawns a crop at a tile and notes whether a player planted it.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Crops;

public class SpawnCropMessage
{
    public Point TilePosition;
    public required string CropId;
    public bool PlantedByPlayer;
}
