using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using ObteRa.DataSystem;
using ObteRa.Models.Worlds;
using ObteRa.ServerControllers;

namespace ObteRa.World;

/// <summary>
/// The maps the server knows, by their name (their path in the content, without extension, such
/// as "maps/dungeons/plains/plains_prison"), with the entities each places; and the spawning of
/// those entities into a world made from a map.
/// </summary>
public static class ServerWorldDataManager
{
    public const string MapFileExtension = ".cmx";

    public static readonly Dictionary<string, ServerWorldData> WorldData = new();

    public static ServerWorldData? GetWorldDataOrNull(string? mapName)
    {
        return mapName != null && WorldData.TryGetValue(mapName, out var worldData) ? worldData : null;
    }

    /// <summary>
    /// Reads every map file under the content's maps folder; a map that can't be read is left out
    /// with a warning.
    /// </summary>
    public static void LoadWorldData(string contentPath)
    {
        string mapsFolder = Path.Combine(contentPath, "maps");
        if (!Directory.Exists(mapsFolder))
        {
            return;
        }

        foreach (string file in Directory.EnumerateFiles(mapsFolder, "*" + MapFileExtension, SearchOption.AllDirectories))
        {
            string mapName = Path.ChangeExtension(Path.GetRelativePath(contentPath, file), null).Replace('\\', '/');
            try
            {
                using FileStream stream = File.OpenRead(file);
                WorldData[mapName] = ReadWorldData(stream);
            }
            catch (Exception e)
            {
                ServerWarningHelper.Warning($"Could not load the map {mapName}:\n{e}");
            }
        }
    }

    /// <summary>
    /// Reads a map file: the name of its tile map, then the map itself, whose doodads (each known
    /// by the Guid of its template) are the entities it places.
    /// </summary>
    public static ServerWorldData ReadWorldData(Stream stream)
    {
        var reader = new BinaryReader(stream);
        reader.ReadString();
        var deserializer = new CandideDeserializer(null!, null!);
        var world = deserializer.Deserialize<DorleZa.Shared.Models.World>(ServerDataSystem.Reflection, stream, true);
        var worldData = new ServerWorldData(world);
        for (int i = 0; i < world.Doodads.Count; i++)
        {
            WorldDoodad doodad = world.Doodads[i];
            if (!TryGetBaseId(deserializer.GetExtraData(doodad), out Guid baseId))
            {
                continue;
            }

            worldData.EntitySpawnData.Add(new ServerEntitySpawnData
            {
                UniqueId = (ushort)(i + 1),
                BaseId = baseId,
                Position = doodad.Position,
                Direction = doodad.Direction,
            });
        }

        return worldData;
    }

    /// <summary>
    /// Spawns the entities of the world's map into it; beforeSpawnAction may change what is
    /// spawned, or answer false to leave an entity out.
    /// </summary>
    public static void SpawnWorldEntities(WorldModel world, Func<SpawnEntityArgs, ServerEntitySpawnData, bool>? beforeSpawnAction)
    {
        if (world.WorldData == null)
        {
            return;
        }

        foreach (ServerEntitySpawnData spawnData in world.WorldData.EntitySpawnData)
        {
            var args = new SpawnEntityArgs
            {
                Id = Guid.NewGuid(),
                BaseId = spawnData.BaseId,
                WorldId = world.Id,
                Position = spawnData.Position,
                Direction = spawnData.Direction,
                FrameOverride = spawnData.FrameOverride,
                MapUniqueId = spawnData.UniqueId,
            };
            args.AddParameters(spawnData.Parameters);
            if (beforeSpawnAction == null || beforeSpawnAction(args, spawnData))
            {
                EntitySController.SpawnEntity(args);
            }
        }
    }

    private static bool TryGetBaseId(object? extraData, out Guid baseId)
    {
        if (extraData is ValueTuple<string, string, Guid, string, string, string> data)
        {
            baseId = data.Item3;
            return true;
        }

        baseId = default;
        return false;
    }
}
