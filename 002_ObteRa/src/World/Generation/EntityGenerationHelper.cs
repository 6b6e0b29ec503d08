using ObteRa.ServerControllers;
using Shared.Models;

namespace ObteRa.World.Generation;

/// <summary>
/// How the biome entity generators put entities in the outside world being made.
/// </summary>
public static class EntityGenerationHelper
{
    /// <summary>
    /// Spawns the entity at the position (moved by the offset); a structure other than None is set
    /// on the tile it stands on.
    /// </summary>
    public static void AddEntity(Guid baseId, Vector2 position, WorldTile.StructureType structure = WorldTile.StructureType.None,
        Dictionary<string, string>? parameters = null, Vector3 offset = default)
    {
        if (ServerRunState.OutsideWorld is not { } world)
        {
            return;
        }

        EntitySController.SpawnEntity(new SpawnEntityArgs
        {
            Id = Guid.NewGuid(),
            BaseId = baseId,
            WorldId = world.Id,
            Position = new Vector3(position, 0) + offset,
            Parameters = parameters == null ? null! : new Dictionary<string, string>(parameters),
        });
        if (structure == WorldTile.StructureType.None)
        {
            return;
        }

        int x = (int)(position.X / FarmGame.WORLD_TILE_SIZE);
        int y = (int)(position.Y / FarmGame.WORLD_TILE_SIZE);
        WorldTile[,] tiles = ServerGameState.WorldTiles;
        if (x >= 0 && y >= 0 && x < tiles.GetLength(0) && y < tiles.GetLength(1))
        {
            tiles[x, y].Structure = structure;
        }
    }
}
