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

    /// <summary>
    /// Spawns an entity that takes width by height tiles (from the position's tile on), at their
    /// middle, where all of them lie in the world free of structures (and all of the ground, when
    /// one is named).
    /// </summary>
    public static bool AddEntityBig(Guid baseId, Vector2 position, int width, int height, WorldTile.GroundType? ground = null)
    {
        int x = (int)(position.X / FarmGame.WORLD_TILE_SIZE);
        int y = (int)(position.Y / FarmGame.WORLD_TILE_SIZE);
        WorldTile[,] tiles = ServerGameState.WorldTiles;
        if (x < 0 || y < 0 || x + width > tiles.GetLength(0) || y + height > tiles.GetLength(1))
        {
            return false;
        }

        for (int i = x; i < x + width; i++)
        {
            for (int j = y; j < y + height; j++)
            {
                if (tiles[i, j].Structure != WorldTile.StructureType.None || ground is { } g && tiles[i, j].Ground != g)
                {
                    return false;
                }
            }
        }

        AddEntity(baseId, position + new Vector2(width - 1, height - 1) * FarmGame.WORLD_TILE_SIZE / 2f);
        return true;
    }

    /// <summary>
    /// As AddEntityBig, on tiles all of the ground of the position's tile.
    /// </summary>
    public static bool AddEntityBigMatchGround(Guid baseId, Vector2 position, int width, int height)
    {
        int x = (int)(position.X / FarmGame.WORLD_TILE_SIZE);
        int y = (int)(position.Y / FarmGame.WORLD_TILE_SIZE);
        WorldTile[,] tiles = ServerGameState.WorldTiles;
        return x >= 0 && y >= 0 && x < tiles.GetLength(0) && y < tiles.GetLength(1) && AddEntityBig(baseId, position, width, height, tiles[x, y].Ground);
    }

    /// <summary>
    /// As AddEntityBig, and the tiles it takes get the structure.
    /// </summary>
    public static bool AddEntityAndSetStructureBig(Guid baseId, Vector2 position, WorldTile.StructureType structure, int width, int height)
    {
        if (!AddEntityBig(baseId, position, width, height))
        {
            return false;
        }

        int x = (int)(position.X / FarmGame.WORLD_TILE_SIZE);
        int y = (int)(position.Y / FarmGame.WORLD_TILE_SIZE);
        for (int i = x; i < x + width; i++)
        {
            for (int j = y; j < y + height; j++)
            {
                ServerGameState.WorldTiles[i, j].Structure = structure;
            }
        }

        return true;
    }

    /// <summary>
    /// A wild crop, fully grown, on the position's tile.
    /// </summary>
    public static void AddCrop(string cropId, Vector2 position)
    {
        CropServerController.SpawnCrop(new Point((int)(position.X / FarmGame.WORLD_TILE_SIZE), (int)(position.Y / FarmGame.WORLD_TILE_SIZE)), cropId, true, true);
    }
}
