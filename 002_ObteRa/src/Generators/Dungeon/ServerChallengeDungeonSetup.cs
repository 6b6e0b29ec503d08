/*
 * Builds a challenge dungeon's rooms as server worlds and fills each one with entities.
 * SetupChallengeDungeon stores the dungeon's data and configs in static fields. It then builds the
 * entrance room and every other room through SetUpRoom, which hands SpawnRoomEntities to the world
 * creator to populate the new world. SpawnRoomEntities sorts the map's placeholder markers into
 * static spot lists, spawns all other markers directly, then places enemies, destructables and
 * props on shuffled spots through SpawnEntities. The config fields and spot lists are shared
 * static state, so they must be set before a room is built, and they are refilled for each room.
 */
using ObteRa.Data.Dungeons;
using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.Entities.Controllers;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Worlds;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using ObteRa.World;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.MessageModels.Worlds;
using ObteRa.MessageModels.Dungeons;
using static ObteRa.Models.Worlds.WorldModel;

namespace ObteRa.Generators.Dungeon;

/// <summary>
/// Every member is static, so one set of fields and spot lists serves whichever room is currently
/// being built.
/// </summary>
public static class ServerChallengeDungeonSetup
{
    /// <summary>
    /// Base ids of placeholder markers in the room maps. SpawnRoomEntities compares each marker's
    /// BaseId with these and files the marker into the matching list instead of spawning the marker
    /// itself.
    /// </summary>
    private static readonly Guid MeleeSpotId = Guid.Parse("c4a79bed-c177-4ef0-842c-b16c834ab3f5");
    private static readonly Guid RangedSpotId = Guid.Parse("89f9f105-ea82-40f1-ba23-6aec13e9e32c");
    private static readonly Guid Special1SpotId = Guid.Parse("cde29f8a-7265-497a-a548-2ebbb5d345c0");
    private static readonly Guid Special2SpotId = Guid.Parse("18543b79-3230-4184-af85-236c43a6e6e4");
    private static readonly Guid EliteSpotId = Guid.Parse("58baa789-5687-4210-8c3b-16624641f52a");
    private static readonly Guid BossSpotId = Guid.Parse("1bf8acd5-5d11-4a57-add4-8c48e1184020");
    private static readonly Guid SpawnerSpotId = Guid.Parse("a53351a1-a965-49bd-8455-e00017821b66");
    private static readonly Guid TorchSpotId = Guid.Parse("4ab58265-2441-40cf-a66b-5e6a39687580");
    private static readonly Guid GroundLightId = Guid.Parse("4b8a24d8-af8e-4529-95b8-f326afbbe1bd");
    private static readonly Guid PotSpotId = Guid.Parse("d834498e-7683-4404-9fca-fe4bf5a03e51");
    private static readonly Guid CrateSpotId = Guid.Parse("240550f1-8cd0-402f-8759-079270cbfc24");
    private static readonly Guid BarrelSpotId = Guid.Parse("f79e103f-807c-4cc3-9a16-c12364d76e3f");
    private static readonly Guid SpecialPot1SpotId = Guid.Parse("007a332e-640e-430c-9a87-fad18d62071c");
    private static readonly Guid SpecialPot2SpotId = Guid.Parse("713b7ad2-f848-4fd4-ab30-ad97da92f091");

    // Enemy Location Spots
    private static readonly List<ServerEntitySpawnData> MeleeSpotList = new();
    /// <summary>
    /// SpawnRoomEntities clears these lists at its start and refills them from one room's markers,
    /// so their contents only describe the room currently being set up.
    /// </summary>
    private static readonly List<ServerEntitySpawnData> RangedSpotList = new();
    private static readonly List<ServerEntitySpawnData> EliteSpotList = new();
    private static readonly List<ServerEntitySpawnData> Special1SpotList = new();
    private static readonly List<ServerEntitySpawnData> Special2SpotList = new();
    private static readonly List<ServerEntitySpawnData> BossSpotList = new();
    private static readonly List<ServerEntitySpawnData> SpawnerSpotList = new();

    // Other Locations Spots
    private static readonly List<ServerEntitySpawnData> TorchSpotList = new();
    /// <summary>
    /// Torch and ground light spots are filled whether or not the dungeon is cleared; the pot,
    /// crate, barrel and special pot spots are only used while it is not cleared.
    /// </summary>
    private static readonly List<ServerEntitySpawnData> GroundLightSpotList = new();
    private static readonly List<ServerEntitySpawnData> PotSpotList = new();
    private static readonly List<ServerEntitySpawnData> CratesSpotList = new();
    private static readonly List<ServerEntitySpawnData> BarrelSpotList = new();
    private static readonly List<ServerEntitySpawnData> SpecialPot1SpotList = new();
    private static readonly List<ServerEntitySpawnData> SpecialPot2SpotList = new();

    /// <summary>
    /// Only read for its Difficulty, which picks the tier of newly generated wild citizens; a null
    /// value falls back to difficulty 0.
    /// </summary>
    private static ChallengeDungeonData? _dungeonData = null;
    /// <summary>
    /// SpawnRoomEntities dereferences this field and the two configs below without a null check, so
    /// SetupChallengeDungeon or ResetRoom must assign them before any room is built.
    /// </summary>
    private static EnemiesBaseConfig? _enemyConfig = null;
    private static DestructablesBaseConfig? _destructablesConfig = null;
    private static PropsBaseConfig? _propsConfig = null;
    /// <summary>
    /// Set by SetUpRoom for the room about to be created, so SpawnRoomEntities reads that room's
    /// enemy amounts.
    /// </summary>
    private static EnemyCount _enemyCount;
    /// <summary>
    /// Read by SpawnRoomEntities for the location id on exit portals and for the cleared state that
    /// decides whether enemies and destructables spawn.
    /// </summary>
    private static DungeonLocationModel? _location = null;
    /// <summary>
    /// The room being built; SpawnRoomEntities reads its KilledEntities and fills its
    /// ChestInventories and WildCitizens.
    /// </summary>
    private static DungeonLocationRoomModel? _dungeonRoomModel = null;


    // Sets up the entrance room and all other rooms of the dungeon
    public static bool SetupChallengeDungeon(DungeonLocationModel location, ChallengeDungeonData data, EnemiesBaseConfig enemyConfig, DestructablesBaseConfig destructablesConfig, PropsBaseConfig propsConfig, [NotNullWhen(true)] out WorldModel? entranceWorld, [NotNullWhen(true)] out ActiveDungeonModel? newDungeon)
    {
        // Assign values in case a new room needs to be generated
        _dungeonData = data;
        // ResetRoom sets these again for the dungeon being reset before rebuilding a room.
        _enemyConfig = enemyConfig;
        _destructablesConfig = destructablesConfig;
        _propsConfig = propsConfig;
        _location = location;

        // The active dungeon takes the location's id and the current game time; it is assigned
        // even when a later step fails, but callers may only rely on it when true is returned.
        newDungeon = new ActiveDungeonModel
        {
            Id = location.Id,
            LastActive = ServerGameState.Time
        };

        // Load in the entrance room
        DungeonLocationRoomModel entranceRoom = location.Rooms[location.Id];
        // The entrance is the room keyed by the location's own id, so its world id equals the
        // location id. It is built with EnemyCount.Empty instead of its own EnemyCount and with
        // isEntrance true.
        entranceWorld = SetUpRoom(entranceRoom, EnemyCount.Empty, location, true);
        // SetUpRoom returns null when the world already exists, the room data is missing or world
        // creation fails; any of these ends the whole setup.
        if (entranceWorld == null)
        {
            return false;
        }
        // A default id only produces a warning, and setup goes on with the remaining rooms.
        if (entranceWorld.Id == default)
        {
            ServerWarningHelper.Warning("SetupChallengeDungeon - entrance does not have an ID");
        }

        // Set up the remaining rooms
        foreach (DungeonLocationRoomModel roomModel in location.Rooms.Values)
        {
            // The entrance was already built above, and building it again would fail at
            // SetUpRoom's existing-world check.
            if (roomModel.Id == location.Id)
            {
                continue;
            }

            // Each other room uses its own EnemyCount; the first room that fails stops the loop
            // and makes the method return false.
            if (SetUpRoom(roomModel, roomModel.EnemyCount, location, false) == null)
            {
                return false;
            }
        }
        // Graves are loaded only after every room world exists.
        PlayerServerManager.LoadInPlayerGravesInDungeon(location);
        return true;
    }

    // Only setup rooms
    public static WorldModel? SetUpRoom(DungeonLocationRoomModel roomModel, EnemyCount enemyCount, DungeonLocationModel location, bool isEntrance)
    {
        // The room id doubles as the world id, so each room has at most one live world.
        var worldId = roomModel.Id;

        // An existing world makes this return null rather than reuse it, which is why ResetRoom
        // removes the old world before calling here.
        if (ServerGameState.Worlds.TryGetValue(worldId, out WorldModel? model))
        {
            return null;
        }

        if (!DungeonRoomDataBase.TryGetDungeonRoomData(roomModel.DataId, out DungeonRoomDataModel? roomData))
        {
            return null;
        }

        // Both fields must be set before NewChallengeDungeonWorld because SpawnRoomEntities,
        // passed to it below, reads them.
        _enemyCount = enemyCount;
        _dungeonRoomModel = roomModel;
        // The world is temporary, uses the room data's interior map, and is populated by the
        // SpawnRoomEntities callback.
        model = WorldSController.NewChallengeDungeonWorld(new NewWorldMessage
        {
            MapName = roomData.InteriorWorldMapId,
            Name = roomData.InteriorWorldMapId + " Interior Map",
            WorldId = worldId,
            Type = WorldType.Interior,
            Interior = InteriorType.Dungeon,
            Temporary = true,
        },
        SpawnRoomEntities);
        if (model == null)
        {
            return null;
        }

        // Assign parent
        if (isEntrance)
        {
            // The entrance hangs off the world the location sits in, so leaving it goes back
            // outside.
            model.ParentWorldId = location.ParentWorldId;
        }
        else
        {
            // Other rooms hang off the location id, which is also the entrance world's id.
            model.ParentWorldId = location.Id;
        }

        ReadRoomTransitions(roomModel, model, location);
        return model;
    }

    /// <summary>
    /// The room's ways out, from the transport nodes of its world's map.
    /// </summary>
    public static void ReadRoomTransitions(DungeonLocationRoomModel roomModel, WorldModel model, DungeonLocationModel location)
    {
        // This method never sets TransitionZonesChecked; while it is false, every build of the
        // room rewrites the room's transition areas from the map.
        if (!location.TransitionZonesChecked)
        {
            // Update room transitions
            foreach (TransportNode node in model.WorldData.Data.TransportNodes)
            {
                // The node's Direction is the key, so two nodes with the same direction leave only
                // the later node's box.
                int side = node.Data.Direction;
                if (roomModel.TransitionAreas.TryGetValue(side, out DungeonTransitionArea? area))
                {
                    // An existing area keeps its NextRoomId and takes the box from the map.
                    roomModel.TransitionAreas[side] = new DungeonTransitionArea(area.NextRoomId, node.Box, side);
                }
                else
                {
                    // A side the room had no entry for gets a null next room.
                    roomModel.TransitionAreas[side] = new DungeonTransitionArea(null, node.Box, side);
                }
            }
        }
    }

    /// <summary>
    /// The inventory id of the room's chest of that number; null for one that must not appear again.
    /// </summary>
    private static Guid? GetChestInventoryId(DungeonLocationRoomModel room, int chestCount)
    {
        // Numbers are per room and start at 1 in the callers, for example, the second loot chest
        // found asks for slot 2.
        room.ChestInventories ??= new Dictionary<int, Guid>();
        if (room.ChestInventories.TryGetValue(chestCount, out Guid chestId))
        {
            // A default id stored for a slot means that chest is left out, and null is returned so
            // the caller skips it.
            return chestId == default ? null : chestId;
        }

        // The first time a slot is seen, a new inventory id is made and stored, so the
        // same chest reopens with the same inventory after a reset; the inventory itself is made
        // as the chest is first opened (ServerChestController.OpenLootChest), which is what counts
        // the chest opened (DungeonServerController.CheckIsDungeonCleared).
        chestId = Guid.NewGuid();
        room.ChestInventories[chestCount] = chestId;
        return chestId;
    }

    /// <summary>
    /// For a room loaded from its map alone (WorldSController.CreateInterior's beforeSpawnAction):
    /// its chests numbered as a challenge room's are, each with its inventory id, and those that
    /// must not appear again left out.
    /// </summary>
    public static Func<SpawnEntityArgs, ServerEntitySpawnData, bool> NumberRoomChests(DungeonLocationRoomModel room)
    {
        // The counter lives in the closure, so each returned delegate numbers from 1 again; one
        // delegate should serve one load of the room.
        int chestCount = 0;
        // Markers that are not loot chests always pass. Each loot chest takes the next number, and
        // the assignment both sets args.InventoryId and tests it, so a null id returns false and
        // that chest is not spawned.
        return (args, spawnData) => !ServerChestController.IsLootChest(spawnData.BaseId) || (args.InventoryId = GetChestInventoryId(room, ++chestCount)) != null;
    }

    private static void SpawnRoomEntities(WorldModel model)
    {
        // Without WorldData nothing is spawned, and the spot lists keep whatever the previous room
        // left in them.
        if (model.WorldData == null)
        {
            return;
        }

        // The lists are shared across rooms, so clearing them stops spots from the previously
        // built room from being used here.
        MeleeSpotList.Clear();
        RangedSpotList.Clear();
        Special1SpotList.Clear();
        Special2SpotList.Clear();
        EliteSpotList.Clear();
        BossSpotList.Clear();
        SpawnerSpotList.Clear();
        TorchSpotList.Clear();
        GroundLightSpotList.Clear();
        PotSpotList.Clear();
        BarrelSpotList.Clear();
        CratesSpotList.Clear();
        SpecialPot1SpotList.Clear();
        SpecialPot2SpotList.Clear();

        // Sort spots into list
        int chestCount = 0;
        // Counts wild citizen markers in map order, and the count is the key into the room's
        // WildCitizens.
        int wildCitizenCount = 0;
        foreach (ServerEntitySpawnData spawnData in model.WorldData.EntitySpawnData)
        {
            // A marker whose UniqueId was recorded as killed is dropped before sorting, so neither
            // its entity nor an enemy at that spot is spawned again.
            if (_dungeonRoomModel.KilledEntities != null && _dungeonRoomModel.KilledEntities.Contains(spawnData.UniqueId))
            {
                continue;
            }

            // Markers are sorted only by BaseId, and the first match in this chain decides the
            // kind.
            if (spawnData.BaseId == MeleeSpotId)
            {
                MeleeSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == RangedSpotId)
            {
                RangedSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == Special1SpotId)
            {
                Special1SpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == Special2SpotId)
            {
                Special2SpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == EliteSpotId)
            {
                EliteSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == BossSpotId)
            {
                BossSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == SpawnerSpotId)
            {
                SpawnerSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == TorchSpotId)
            {
                TorchSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == GroundLightId)
            {
                GroundLightSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == PotSpotId)
            {
                PotSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == CrateSpotId)
            {
                CratesSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == BarrelSpotId)
            {
                BarrelSpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == SpecialPot1SpotId)
            {
                SpecialPot1SpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == SpecialPot2SpotId)
            {
                SpecialPot2SpotList.Add(spawnData);
            }
            else if (spawnData.BaseId == EntityIds.DungeonExitPortalId)
            {
                // Every exit portal gets the dungeon location's id as its locationId parameter and
                // a fresh entity id.
                EntitySController.SpawnEntity(new SpawnEntityArgs
                {
                    Position = spawnData.Position,
                    BaseId = spawnData.BaseId,
                    Direction = spawnData.Direction,
                    EntityType = EntityType.SceneObject,
                    Id = Guid.NewGuid(),
                    Parameters = new Dictionary<string, string>()
                    {
                        { "locationId", _location.Id.ToString() }
                    },
                    WorldId = model.Id,
                    MapUniqueId = spawnData.UniqueId,
                    FrameOverride = spawnData.FrameOverride
                });
            }
            // This continues the chain above, so a spot marker never reaches the final else and is
            // not spawned as a plain scene object. Supply crates are left out of the chest
            // numbering.
            else if (EntityIds.ChestIds.Contains(spawnData.BaseId) && !EntityIds.SupplyCrateIds.Contains(spawnData.BaseId))
            {
                // The count rises before the lookup, so a chest that is skipped still uses its
                // number, and later chests keep the same slots on every rebuild.
                chestCount++;
                if (GetChestInventoryId(_dungeonRoomModel, chestCount) is not { } chestId)
                {
                    continue;
                }
                Dictionary<string, string> chestParameters = new Dictionary<string, string>()
                    {
                        { "inventory_id", chestId.ToString() }
                    };
                // The map's own parameters are merged in through CopyUndefinedParameters after
                // inventory_id has been set.
                chestParameters.CopyUndefinedParameters(spawnData.Parameters);
                EntitySController.SpawnEntity(new SpawnEntityArgs
                {
                    Position = spawnData.Position,
                    BaseId = spawnData.BaseId,
                    Direction = spawnData.Direction,
                    EntityType = EntityType.SceneObject,
                    Id = Guid.NewGuid(),
                    Parameters = chestParameters,
                    WorldId = model.Id,
                    InventoryId = chestId,
                    MapUniqueId = spawnData.UniqueId,
                    FrameOverride = spawnData.FrameOverride
                });
            }
            else if (spawnData.BaseId == EntityIds.WildCitizen)
            {
                // Like the chest count, this rises before any skip, so each citizen marker keeps
                // the same slot number across rebuilds.
                wildCitizenCount++;
                Dictionary<string, string> wildCitizenParameters = new Dictionary<string, string>();
                _dungeonRoomModel.WildCitizens ??= new Dictionary<int, Guid>();
                // The entity gets a new id each time the room is built, while the citizen id
                // stored per slot stays the same.
                Guid wildCitizenEntityId = Guid.NewGuid();
                if (!_dungeonRoomModel.WildCitizens.TryGetValue(wildCitizenCount, out Guid wildCitizenId))
                {
                    // When a slot is seen for the first time, a citizen id is made, stored and
                    // used to create the citizen record before the entity spawns.
                    wildCitizenId = Guid.NewGuid();
                    wildCitizenParameters["wild_citizen_id"] = wildCitizenId.ToString();
                    _dungeonRoomModel.WildCitizens[wildCitizenCount] = wildCitizenId;
                    // The citizen the marker stands for is made with its id: Gaius Solinus where
                    // the map names him, else one of a tier the dungeon's difficulty gives.
                    if (spawnData.Parameters?.GetValueOrDefault("special") == "solinus")
                    {
                        WildCitizensServerManager.CreateGaiusSolinus(wildCitizenEntityId, wildCitizenId);
                    }
                    else
                    {
                        WildCitizensServerManager.GenerateWildCitizenForEntity(wildCitizenEntityId,
                            ServerWildCitizenEntityController.GetTierFromDifficulty(_dungeonData?.Difficulty ?? 0), wildCitizenId);
                    }
                }
                else
                {
                    // A default id stored for the slot means that citizen is not spawned again.
                    if (wildCitizenId == default)
                    {
                        continue;
                    }
                    wildCitizenParameters["wild_citizen_id"] = wildCitizenId.ToString();
                    // An existing citizen is pointed at the entity spawned below, since that
                    // entity's id is new on this build.
                    if (ServerGameState.WildCitizens.TryGetValue(wildCitizenId, out var wildCitizen))
                    {
                        wildCitizen.EntityId = wildCitizenEntityId;
                    }
                }
                wildCitizenParameters.CopyUndefinedParameters(spawnData.Parameters);
                EntitySController.SpawnEntity(new SpawnEntityArgs
                {
                    Position = spawnData.Position,
                    BaseId = spawnData.BaseId,
                    Direction = spawnData.Direction,
                    EntityType = EntityType.SceneObject,
                    Id = wildCitizenEntityId,
                    Parameters = wildCitizenParameters,
                    WorldId = model.Id,
                    MapUniqueId = spawnData.UniqueId,
                    FrameOverride = spawnData.FrameOverride,
                });
            }
            else
            {
                // Any other marker spawns as a scene object with the map's parameters as they are.
                EntitySController.SpawnEntity(new SpawnEntityArgs
                {
                    Position = spawnData.Position,
                    BaseId = spawnData.BaseId,
                    Direction = spawnData.Direction,
                    EntityType = EntityType.SceneObject,
                    Id = Guid.NewGuid(),
                    Parameters = spawnData.Parameters,
                    WorldId = model.Id,
                    MapUniqueId = spawnData.UniqueId,
                    FrameOverride = spawnData.FrameOverride
                });
            }
        }

        // If room has not been cleared, randomize and loop spawns for each mob
        if (_location.State != DungeonState.Cleared)
        {
            // Randomize spots
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(MeleeSpotList));
            // Each list is shuffled in place through its backing span, so SpawnEntities takes its
            // spots in random order.
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(RangedSpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(Special1SpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(Special2SpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(EliteSpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(BossSpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(SpawnerSpotList));

            // Spawn Entities from the EnemyBaseConfig
            if (_enemyConfig.MeleeEntityBaseId.HasValue)
            {
                // Amounts come from the room's EnemyCount, and a config without a base id skips
                // that enemy kind altogether.
                SpawnEntities(MeleeSpotList, _enemyConfig.MeleeEntityBaseId.Value, _enemyCount.MeleeAmount, model, EntityType.Mob);
            }
            if (_enemyConfig.RangedEntityBaseId.HasValue)
            {
                SpawnEntities(RangedSpotList, _enemyConfig.RangedEntityBaseId.Value, _enemyCount.RangedAmount, model, EntityType.Mob);
            }
            if (_enemyConfig.Special1EntityBaseId.HasValue)
            {
                SpawnEntities(Special1SpotList, _enemyConfig.Special1EntityBaseId.Value, _enemyCount.Special1Amount, model, EntityType.Mob);
            }
            if (_enemyConfig.Special2EntityBaseId.HasValue)
            {
                SpawnEntities(Special2SpotList, _enemyConfig.Special2EntityBaseId.Value, _enemyCount.Special2Amount, model, EntityType.Mob);
            }
            if (_enemyConfig.EliteEntityBaseId.HasValue)
            {
                SpawnEntities(EliteSpotList, _enemyConfig.EliteEntityBaseId.Value, _enemyCount.EliteAmount, model, EntityType.Mob);
            }
            if (_enemyConfig.BossEntityBaseId.HasValue)
            {
                SpawnEntities(BossSpotList, _enemyConfig.BossEntityBaseId.Value, _enemyCount.BossAmount, model, EntityType.Mob);
            }
            if (_enemyConfig.SpawnerEntityBaseId.HasValue)
            {
                SpawnEntities(SpawnerSpotList, _enemyConfig.SpawnerEntityBaseId.Value, _enemyCount.SpawnerAmount, model, EntityType.Mob);
            }

            // Spawn Entities from the DestructablesBaseConfig
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(PotSpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(BarrelSpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(CratesSpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(SpecialPot1SpotList));
            ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(SpecialPot2SpotList));

            if (_destructablesConfig.PotBaseId.HasValue)
            {
                // Destructables ask for exactly as many as there are spots, so every spot gets one
                // and the shuffle only changes the spawn order.
                SpawnEntities(PotSpotList, _destructablesConfig.PotBaseId.Value, PotSpotList.Count, model, EntityType.SceneObject);
            }
            if (_destructablesConfig.BarrelBaseId.HasValue)
            {
                SpawnEntities(BarrelSpotList, _destructablesConfig.BarrelBaseId.Value, BarrelSpotList.Count, model, EntityType.SceneObject);
            }
            if (_destructablesConfig.CratesBaseId.HasValue)
            {
                SpawnEntities(CratesSpotList, _destructablesConfig.CratesBaseId.Value, CratesSpotList.Count, model, EntityType.SceneObject);
            }
            if (_destructablesConfig.Special1PotBaseId.HasValue)
            {
                SpawnEntities(SpecialPot1SpotList, _destructablesConfig.Special1PotBaseId.Value, SpecialPot1SpotList.Count, model, EntityType.SceneObject);
            }
            if (_destructablesConfig.Special2PotBaseId.HasValue)
            {
                SpawnEntities(SpecialPot2SpotList, _destructablesConfig.Special2PotBaseId.Value, SpecialPot2SpotList.Count, model, EntityType.SceneObject);
            }
        }

        // Spawn Entities from the PropsBaseConfig
        ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(TorchSpotList));
        // Props are placed even in a cleared dungeon, one per spot.
        ServerGlobals.Random.Shuffle(CollectionsMarshal.AsSpan(GroundLightSpotList));
        if (_propsConfig.TorchBaseId.HasValue)
        {
            SpawnEntities(TorchSpotList, _propsConfig.TorchBaseId.Value, TorchSpotList.Count, model, EntityType.SceneObject);
        }
        if (_propsConfig.GroundLightBaseId.HasValue)
        {
            SpawnEntities(GroundLightSpotList, _propsConfig.GroundLightBaseId.Value, GroundLightSpotList.Count, model, EntityType.SceneObject);
        }
    }

    // Helper Function for Spawn Entities
    private static void SpawnEntities(List<ServerEntitySpawnData> spawnList, Guid entityBaseId, int amount, WorldModel model, EntityType type)
    {
        // The spot count is read once, so the wrap-around below always uses the list's size at
        // entry.
        int spotCount = spawnList.Count;
        // With no spots, nothing spawns even when amount is positive.
        if (spotCount == 0)
        {
            return;
        }

        int spawnListIndex = 0;  // The next spawn spot

        // Spawn Specified Entities
        for (int i = 0; i < amount; i++)
        {
            // Spots are taken in list order, and the caller has already shuffled the list.
            ServerEntitySpawnData spawnData = spawnList[spawnListIndex];

            // Spawn at spot with some random offset in case there are more enemies than spawn spots
            Vector3 spawnPos = spawnData.Position;
            // Only mobs are moved off the exact spot; scene objects sit on the marker position.
            if (type == EntityType.Mob)
            {
                // A random point in a circle, scaled by 4 in X and Y, spreads out mobs that share
                // a spot.
                spawnPos += RandomHelper.NextPointInCircle(ServerGlobals.Random).ToVector3Xy() * 4;
            }

            EntitySController.SpawnEntity(new SpawnEntityArgs
            {
                BaseId = entityBaseId,
                Direction = spawnData.Direction,
                EntityType = type,
                Id = Guid.NewGuid(),
                WorldId = model.Id,
                Position = spawnPos,
                DynamicSpawn = false
            });

            // Next spawn
            spawnListIndex++;
            // For example, with 3 spots and an amount of 5, the spots used are 0, 1, 2, 0 and 1.
            spawnListIndex %= spotCount;  // Loop around with the same randomization
        }
    }

    // For when re-entering a room that already exists
    public static bool TryLoadInDungeonLayout(DungeonLocationModel location, [NotNullWhen(true)] out WorldModel? entranceWorld, [NotNullWhen(true)] out ActiveDungeonModel? newDungeon)
    {
        // Both outs start null so that every false return leaves them unset.
        entranceWorld = null;
        newDungeon = null;

        // Load in Dungeon Layout
        if (!TryGetConfigs(location, out ChallengeDungeonData? data, out EnemiesBaseConfig? enemyConfig, out DestructablesBaseConfig? destructablesConfig, out PropsBaseConfig? propsConfig))
        {
            return false;
        }

        // This rebuilds every room from scratch, which fails if any room's world still exists.
        if (!SetupChallengeDungeon(location, data, enemyConfig, destructablesConfig, propsConfig, out entranceWorld, out newDungeon))
        {
            return false;
        }

        // The server's active dungeon is updated before clients are told about it.
        DungeonServerController.UpdateActiveDungeon(newDungeon);
        // Sends the active dungeon with its entrance world.
        DungeonServerService.Send_ActiveDungeon(new ActiveDungeonMessage
        {
            ActiveDungeon = newDungeon,
            WorldModel = entranceWorld
        });
        // Every client receives the location, including the transition areas that
        // ReadRoomTransitions may have rewritten.
        DungeonServerService.Send_DungeonLocationToEveryone(new DungeonLocationMessage
        {
            Location = location
        });
        return true;
    }

    /// <summary>
    /// The dungeon's data and the configs that its challenge config names, looked up from the
    /// location's data id; false when any of them is missing.
    /// </summary>
    private static bool TryGetConfigs(DungeonLocationModel location, [NotNullWhen(true)] out ChallengeDungeonData? data, [NotNullWhen(true)] out EnemiesBaseConfig? enemyConfig, [NotNullWhen(true)] out DestructablesBaseConfig? destructablesConfig, [NotNullWhen(true)] out PropsBaseConfig? propsConfig)
    {
        // The three configs are nulled first because the && chain may stop before the call that
        // would set them; data is set by the first call.
        enemyConfig = null;
        destructablesConfig = null;
        propsConfig = null;
        // Each lookup uses an id found by the one before it, so the order of these calls cannot
        // change.
        return ChallengeDungeonDataBase.TryGetData(location.DataId, out data)
            && ChallengeDungeonConfigDataBase.TryGetConfigData(data.ChallengeDungeonConfig, out ChallengeDungeonConfig? config)
            && EnemiesBaseConfigDataBase.TryGetConfigData(config.EnemyBaseConfig, out enemyConfig)
            && DestructablesBaseConfigDataBase.TryGetConfigData(config.DestructablesBaseConfig, out destructablesConfig)
            && PropsBaseConfigDataBase.TryGetConfigData(config.PropsBaseConfig, out propsConfig);
    }

    public static void ResetRoom(DungeonLocationModel location, DungeonLocationRoomModel dungeonRoom)
    {
        // Only a dungeon that is currently active is rebuilt.
        if (!ServerRunState.ActiveDungeons.ContainsKey(location.Id))
        {
            return;
        }

        if (location.Id == dungeonRoom.Id) // Do not reset entrance room
        {
            return;
        }

        if (!TryGetConfigs(location, out ChallengeDungeonData? data, out EnemiesBaseConfig? enemyConfig, out DestructablesBaseConfig? destructablesConfig, out PropsBaseConfig? propsConfig))
        {
            return;
        }
        _dungeonData = data;
        _enemyConfig = enemyConfig;
        _destructablesConfig = destructablesConfig;
        _propsConfig = propsConfig;
        _location = location;

        Guid worldId = dungeonRoom.Id;
        // The old world is removed so that SetUpRoom's existing-world check does not return null.
        if (ServerGameState.Worlds.ContainsKey(worldId))
        {
            WorldSController.RemoveWorld(worldId, false);
        }

        // The rebuild uses the configs loaded above for this dungeon and skips
        // killed markers; a failure here is not reported.
        SetUpRoom(dungeonRoom, dungeonRoom.EnemyCount, location, false);
        // Graves are loaded again for the whole location after the room is rebuilt.
        PlayerServerManager.LoadInPlayerGravesInDungeon(location);
    }
}
