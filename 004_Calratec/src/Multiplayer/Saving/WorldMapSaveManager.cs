using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa.ServerServices;

namespace Calratec;

/// <summary>
/// Keeps which tiles of a world the player has mapped, one file per game in the world maps
/// folder: the map's width and height, then one bit per tile, row by row.
/// </summary>
public static class WorldMapSaveManager
{
    private static Guid? _gameId;

    private static string GetPath(Guid gameId)
    {
        return Path.Combine(GamePathHelper.GetFolderPath(GameFolder.WorldMaps), gameId + ".map");
    }

    /// <summary>
    /// Reads the mapped tiles of the joined game into the game state. A file for a world of another
    /// size is ignored.
    /// </summary>
    public static void TryLoadInWorldMap(WorldMap worldMap, GetFullGameStateResponse model)
    {
        _gameId = worldMap.GameId;
        var path = GetPath(worldMap.GameId);
        if (!File.Exists(path))
        {
            return;
        }

        try
        {
            using var reader = new BinaryReader(File.OpenRead(path));
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();
            var mapped = GameState.MappedTiles;
            if (width != mapped.GetLength(0) || height != mapped.GetLength(1))
            {
                return;
            }

            byte[] bits = reader.ReadBytes((width * height + 7) / 8);
            for (int i = 0; i < width * height; i++)
            {
                mapped[i % width, i / width] = (bits[i / 8] & (1 << (i % 8))) != 0;
            }
        }
        catch (Exception e)
        {
            WarningHelper.Warning($"Could not read world map '{path}':\n{e}");
        }
    }

    /// <summary>
    /// The tiles are copied on the calling thread and written on a worker.
    /// </summary>
    public static Task SaveWorldMap()
    {
        if (_gameId is not { } gameId)
        {
            return Task.CompletedTask;
        }

        var mapped = GameState.MappedTiles;
        int width = mapped.GetLength(0);
        int height = mapped.GetLength(1);
        var bits = new byte[(width * height + 7) / 8];
        for (int i = 0; i < width * height; i++)
        {
            if (mapped[i % width, i / width])
            {
                bits[i / 8] |= (byte)(1 << (i % 8));
            }
        }

        var path = GetPath(gameId);
        return Task.Run(() =>
        {
            using var writer = new BinaryWriter(File.Create(path));
            writer.Write(width);
            writer.Write(height);
            writer.Write(bits);
        });
    }

    public static void DeleteWorldMap(Guid gameId)
    {
        File.Delete(GetPath(gameId));
    }
}
