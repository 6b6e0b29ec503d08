using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.MessageModels.Entities;
using ObteRa.Models.SpawnSystem;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.Entities;

namespace ObteRa.ServerSystems;

/// <summary>
/// Creatures spawned on the fly around the players (they go when their world is saved): one by
/// its kind, or a wave as the spawn table of the place says (the biome the player stands in, its
/// difficulty, day or night).
/// </summary>
public static class EntitySpawnServerSystem
{
    /// <summary>
    /// How far from a player (in pixels) what is spawned for it appears.
    /// </summary>
    public const float SpawnDistance = 160;

    /// <summary>
    /// A creature of the kind near the player who asked; with instant aggro, it goes for that
    /// player at once.
    /// </summary>
    public static void DynamicSpawnEntity(RequestDynamicSpawnEntityMessage message)
    {
        if (ServerGlobals.CurrentPlayerCharacter is not { } player)
        {
            return;
        }

        var model = EntityServerManager.SpawnEntity(new SpawnEntityArgs
        {
            Id = Guid.NewGuid(),
            BaseId = message.EntityBaseId,
            WorldId = player.Character.WorldId,
            Position = NearPlayer(player.Character.Position),
            DynamicSpawn = true,
        });
        if (model != null && message.InstantAggro)
        {
            model.TargetEntityId = player.Character.EntityId;
        }
    }

    /// <summary>
    /// For each player in the outside world, a spawn of the table of the place it stands on.
    /// </summary>
    public static void SpawnWave()
    {
        if (ServerRunState.OutsideWorld is not { } outside)
        {
            return;
        }

        bool night = TimeServerSystem.HourIsNight((float)ServerGameState.Time.TimeOfDay.TotalHours);
        foreach (var player in ServerRunState.LoggedInPlayerCharacters.Values.Where(player => player.Character.WorldId == outside.Id))
        {
            Vector3 position = player.Character.Position;
            var tile = new Point((int)(position.X / FarmGame.WORLD_TILE_SIZE), (int)(position.Y / FarmGame.WORLD_TILE_SIZE));
            if (tile.X < 0 || tile.Y < 0 || tile.X >= ServerGameState.BiomeIds.GetLength(0) || tile.Y >= ServerGameState.BiomeIds.GetLength(1)
                || BiomeSpawnTableDataBase.GetSpawnTableOrNull(ServerGameState.BiomeIds[tile.X, tile.Y]) is not { } biome || biome.DifficultyToSpawnTables.Count == 0)
            {
                continue;
            }

            int difficulty = (int)MathF.Round(ServerGameState.Difficulties[tile.X, tile.Y]);
            int key = biome.DifficultyToSpawnTables.Keys.Where(level => level <= difficulty).DefaultIfEmpty(biome.DifficultyToSpawnTables.Keys.Min()).Max();
            TimeSpawnTable times = biome.DifficultyToSpawnTables[key];
            if ((night ? times.Night : times.Day) is { } table && SpawnTableDataBase.GetSpawnTableOrNull(table.SpawnTableId) is { } spawnTable)
            {
                SpawnFromTable(spawnTable, NearPlayer(position), outside.Id, []);
            }
        }
    }

    /// <summary>
    /// One pick of the table spawned at the position (for the raid, when it brings raiders), what
    /// it brings added to the list.
    /// </summary>
    public static void SpawnFromTable(SpawnTable table, Vector3 position, Guid worldId, List<ServerEntityModel> spawned, Guid? raidId = null)
    {
        Spawn(Pick(table.Spawns, table.TotalWeight), position, worldId, spawned, raidId);
    }

    /// <summary>
    /// The spawn's own creature (one the server has a template of: no other could be simulated nor
    /// seen), and the groups of its sub tables (each with its chance, of a number between its
    /// bounds).
    /// </summary>
    private static void Spawn(SpawnModel? spawn, Vector3 position, Guid worldId, List<ServerEntityModel> spawned, Guid? raidId)
    {
        if (spawn == null)
        {
            return;
        }

        if (ServerEntityDataManager.TryGetEntityBaseData(spawn.EntityBaseId, out _) && EntityServerManager.SpawnEntity(new SpawnEntityArgs
            {
                Id = Guid.NewGuid(),
                BaseId = spawn.EntityBaseId,
                EntityType = spawn.EntityType,
                WorldId = worldId,
                Position = position + new Vector3(RandomHelper.NextPointInCircle(ServerGlobals.Random) * 16, 0),
                DynamicSpawn = true,
                RaidId = raidId,
            }) is { } model)
        {
            spawned.Add(model);
        }

        foreach (var (count, chance, spawns) in spawn.SubSpawnTables ?? [])
        {
            if (ServerGlobals.Random.NextSingle() >= chance)
            {
                continue;
            }

            for (int i = ServerGlobals.Random.Next(count.min, count.max + 1); i > 0; i--)
            {
                Spawn(Pick(spawns, spawns.Sum(entry => entry.chance)), position, worldId, spawned, raidId);
            }
        }
    }

    private static SpawnModel? Pick((float weight, SpawnModel spawn)[] spawns, float totalWeight)
    {
        float roll = ServerGlobals.Random.NextSingle() * totalWeight;
        foreach (var (weight, spawn) in spawns)
        {
            roll -= weight;
            if (roll < 0)
            {
                return spawn;
            }
        }

        return null;
    }

    private static Vector3 NearPlayer(Vector3 position)
    {
        float angle = ServerGlobals.Random.NextSingle() * MathF.Tau;
        return position + new Vector3(MathF.Cos(angle), MathF.Sin(angle), 0) * SpawnDistance;
    }
}
