/*
 * Creates, remaps and removes server worlds, and rebuilds the runtime world state after a saved
 * game loads. NewWorld and NewChallengeDungeonWorld share one path: look up map data by name,
 * register a WorldModel in ServerGameState.Worlds, spawn entities, then initialise collisions.
 * CreateInterior builds a message and goes through NewWorld, and ChangeWorldMap repeats the spawn
 * and collision steps on an existing world. The load handler reattaches map data, records the
 * outside world, sorts entities and crops into worlds and chunks, and builds the tile height grid.
 * It then checks the spawn tile and calls the other controllers' post-load hooks in a fixed order.
 */
using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.MessageModels.Worlds;
using ObteRa.Models;
using ObteRa.Models.Worlds;
using ObteRa.World;
using System;
using System.Diagnostics.CodeAnalysis;

namespace ObteRa.ServerControllers
{
	public static class WorldSController
	{
		/// <summary>
		/// Returns null after a warning when the map name has no world data, and nothing is
		/// registered in that case. The world is added to ServerGameState.Worlds before entities
		/// are spawned and collisions are set up, so both steps get a world that is already
		/// registered. beforeSpawnAction is passed unchanged to SpawnWorldEntities and may be null.
		/// </summary>
		public static WorldModel NewWorld(NewWorldMessage msg, Func<SpawnEntityArgs,ServerEntitySpawnData,bool> beforeSpawnAction = null)
		{
			ServerWorldData worldData = ServerWorldDataManager.GetWorldDataOrNull(msg.MapName);

			if (worldData == null)
			{
				ServerWarningHelper.Warning("Could not find world data for map name " + msg.MapName);
				return null;
			}
				
			WorldModel world = new WorldModel
			{
				Id = msg.WorldId,
				BuildingId = msg.BuildingId,
				ParentWorldId = msg.ParentWorldId,
				Name = msg.Name,
				Type = msg.Type,
				MapName = msg.MapName,
				WorldData = worldData,
				Interior = msg.Interior,
				Temporary = msg.Temporary,
			};

			ServerGameState.Worlds.Add(world.Id, world);

			ServerWorldDataManager.SpawnWorldEntities(world, beforeSpawnAction);

			ServerEntitySystemManager.InitializeCollisions(world.Id);

			return world;
		}

		/// <summary>
		/// Follows the same steps as NewWorld, but the caller's spawnEntities callback replaces
		/// spawning from map data. It runs after registration and before collision setup. It is
		/// invoked directly, so a null callback throws NullReferenceException.
		/// </summary>
		public static WorldModel NewChallengeDungeonWorld(NewWorldMessage msg, Action<WorldModel> spawnEntities)
		{
			ServerWorldData worldData = ServerWorldDataManager.GetWorldDataOrNull(msg.MapName);

			if (worldData == null)
			{
				ServerWarningHelper.Warning("Could not find world data for map name " + msg.MapName);
				return null;
			}

			WorldModel world = new WorldModel
			{
				Id = msg.WorldId,
				BuildingId = msg.BuildingId,
				ParentWorldId = msg.ParentWorldId,
				Name = msg.Name,
				Type = msg.Type,
				MapName = msg.MapName,
				WorldData = worldData,
				Interior = msg.Interior,
				Temporary = msg.Temporary,
			};

			ServerGameState.Worlds.Add(world.Id, world);

			spawnEntities(world);

			ServerEntitySystemManager.InitializeCollisions(world.Id);

			return world;
		}

		/// <summary>
		/// Builds the path node handler lazily and caches it on worldData, so later calls return
		/// the same instance. The result is false, with a null out value, for null world data or a
		/// map with no path nodes.
		/// </summary>
		public static bool TryGetPathNodeHandler(ServerWorldData worldData, [MaybeNullWhen(false)] out PathFinding.PathNodeHandler pathNodeHandler)
		{
			pathNodeHandler = null;

			if (worldData == null)
				return false;

			if (worldData.PathNodeHandler != null)
			{
				pathNodeHandler = worldData.PathNodeHandler;
				return true;
			}

			if (worldData.Data.PathNodes.Count > 0)
			{
				pathNodeHandler = new PathFinding.PathNodeHandler(worldData.Data.PathNodes, worldData.Data.PathNodeConnections);
				worldData.PathNodeHandler = pathNodeHandler;
				return true;
			}

			return false;
		}

		/// <summary>
		/// The map name is interiorWorldId and the display name adds a suffix, so "shop" becomes
		/// "shop Interior Map". BuildingId and ParentWorldId keep their default values.
		/// </summary>
		public static WorldModel CreateInterior(string interiorWorldId, WorldModel.InteriorType interiorType, Guid id, bool temporary, Func<SpawnEntityArgs,ServerEntitySpawnData,bool> beforeSpawnAction = null)
		{
			var msg = new NewWorldMessage
			{
				MapName = interiorWorldId,
				Name = interiorWorldId + " Interior Map",
				WorldId = id,
				Type = WorldModel.WorldType.Interior,
				Interior = interiorType,
				Temporary = temporary,
			};

			return NewWorld(msg, beforeSpawnAction);
		}

		/// <summary>
		/// Returns false and changes nothing for outside worlds, for a map name equal to the
		/// current one, or for a map with no world data. Both branches build the same
		/// NotPlayerPlaced remove info; the flag only decides which EntitySController removal
		/// method runs.
		/// </summary>
		public static bool ChangeWorldMap(WorldModel world, string newMapName, bool keepPlayerPlacedEntities)
		{
			if (world.Type == WorldModel.WorldType.Outside)
				return false;

			if (world.MapName == newMapName)
				return false;

			ServerWorldData worldData = ServerWorldDataManager.GetWorldDataOrNull(newMapName);

			if (worldData == null)
			{
				ServerWarningHelper.Warning("Could not find world data for map name " + newMapName);
				return false;
			}


			// The new map data is assigned before entities are removed and respawned, so
			// SpawnWorldEntities gets a world that already carries the new map.
			world.MapName = newMapName;
			world.WorldData = worldData;

			if (keepPlayerPlacedEntities)
			{
				var removeInfo = new Shared.Entity.EntityRemoveInfo
				{
					RemoveType = Shared.Entity.EntityRemoveType.NotPlayerPlaced,
				};

				EntitySController.RemoveAllEditorPlacedEntitiesInWorld(world, removeInfo);
			}
			else
			{
				var removeInfo = new Shared.Entity.EntityRemoveInfo
				{
					RemoveType = Shared.Entity.EntityRemoveType.NotPlayerPlaced,
				};

				EntitySController.RemoveAllEntitiesInWorld(world, removeInfo);
			}

			ServerWorldDataManager.SpawnWorldEntities(world, null);

			ServerEntitySystemManager.InitializeCollisions(world.Id);

			return true;
		}

		/// <summary>
		/// The world is taken out of the registry first, and an unknown id returns quietly.
		/// Exterior worlds are handed to their own controller, interior worlds lose all entities
		/// with the WorldRemoved type, and any other type is not handled in the switch.
		/// </summary>
		public static void RemoveWorld(Guid worldId, bool fromBuildingController)
		{
			ServerGameState.Worlds.Remove(worldId, out WorldModel world);

			if (world == null)
				return;

			switch (world.Type)
			{
				case WorldModel.WorldType.Exterior:
				{
					ExteriorWorldServerController.RemoveWorld(world);
					break;
				}
				case WorldModel.WorldType.Interior:
				{
					var removeInfo = new Shared.Entity.EntityRemoveInfo
					{
						RemoveType = Shared.Entity.EntityRemoveType.WorldRemoved,
					};

					EntitySController.RemoveAllEntitiesInWorld(world, removeInfo);
					break;
				}
				case WorldModel.WorldType.Outside:
				{
					ExceptionHelper.ThrowInvalidOperationException("Can not remove the outside world!");
					break;
				}
			}

			// A building-owned world also removes its building, unless fromBuildingController is
			// set so that caller can skip this step.
			if (world.BuildingId != null && !fromBuildingController)
				BuildingsSController.RemoveBuilding(world.BuildingId.Value);
		}

		/// <summary>
		/// Keeps the current spawn when a new one is not forced, the spawn is not (0,0), and its
		/// tile has no structure. Otherwise the search starts at the world centre and retries until
		/// the tile and its left, upper-left and upper neighbours are all free of structures.
		/// </summary>
		public static void ValidateSpawnTile(bool forceSelectNewSpawn)
		{
			Microsoft.Xna.Framework.Point currentSpawn = ServerGameState.SpawnTile;

			if (!forceSelectNewSpawn && currentSpawn != default && ServerGameState.WorldTiles[currentSpawn.X, currentSpawn.Y].Structure == Shared.Models.WorldTile.StructureType.None)
				return;

			// select new spawn point

			Random random = ServerGlobals.Random2;
			// This is half the chunked world size, so a 512x512 world centres on (256,256).
			var centerPoint = (ServerRunState.ServerChunkedWorld.WorldSize.ToVector2() * 0.5f);
			currentSpawn = centerPoint.ToPoint();
			var maxDist = 8;
			while (ServerGameState.WorldTiles[currentSpawn.X, currentSpawn.Y].Structure != Shared.Models.WorldTile.StructureType.None
				// avoid circular paths spawn points
				|| ServerGameState.WorldTiles[currentSpawn.X - 1, currentSpawn.Y].Structure != Shared.Models.WorldTile.StructureType.None
				|| ServerGameState.WorldTiles[currentSpawn.X - 1, currentSpawn.Y - 1].Structure != Shared.Models.WorldTile.StructureType.None
				|| ServerGameState.WorldTiles[currentSpawn.X, currentSpawn.Y - 1].Structure != Shared.Models.WorldTile.StructureType.None)
			{
				// Each retry picks a random point in a circle around the centre, scaled by
				// maxDist.
				currentSpawn = (centerPoint + RandomHelper.NextPointInCircle(random) * maxDist).ToPoint();
				// The radius grows by one per retry until it reaches centre.X - 32, which is 224
				// for a 512-wide world.
				if (maxDist < centerPoint.X - 32)
					maxDist++;
			}

			ServerGameState.SpawnTile = currentSpawn;
		}

		/// <summary>
		/// Runs on the server bus when the game state loads. The chunked world must exist before
		/// the buildings hook runs and before entities and crops are placed into chunks.
		/// </summary>
		[EventBus.EventBus("servergamestate-loaded", true, "server-bus")]
		private static void OnServerGameStateLoaded(GameDescription gameDescription)
		{
			ItemInstanceSController.BeforeWorldGameStateLoaded();
			ServerEntitySystemManager.BeforeWorldGameStateLoaded();

			Game.GameConfig gameConfig = ServerGameState.Config;

			ServerChunkedWorld serverChunkedWorld = new ServerChunkedWorld(gameConfig.WorldSize, gameConfig.ChunkSize, gameConfig.PlayerViewSize, gameConfig.TileSize);
			ServerRunState.ServerChunkedWorld = serverChunkedWorld;

			BuildingsSController.BeforeWorldGameStateLoaded();

			foreach (var world in ServerGameState.Worlds.Values)
			{
				// Each world's entity map is cleared because it is filled again from
				// ServerGameState.Entities below.
				world.Entities = new System.Collections.Generic.Dictionary<Guid, Entities.ServerEntityModel>();

				if (world.Type != WorldModel.WorldType.Outside)
				{
					ServerWorldData worldData = ServerWorldDataManager.GetWorldDataOrNull(world.MapName);

					// A non-outside world whose map is missing stays registered, but its WorldData
					// is not set.
					if (worldData == null)
					{
						ServerWarningHelper.Warning($"Could not find world data for map name {world.MapName} for world {world.Id} when loading game.");
						continue;
					}

					world.WorldData = worldData;

					continue;
				}

				// The outside world is stored on ServerRunState and its id is given to the chunked
				// world. If several outside worlds exist, the last one in the loop is kept.
				ServerRunState.OutsideWorld = world;
				serverChunkedWorld.WorldId = world.Id;

			}


			Guid outsideWorldId = ServerRunState.OutsideWorld.Id;

			foreach (var entity in ServerGameState.Entities.Values)
			{
				// An entity whose world id is not registered is dropped from the game state.
				if (!ServerGameState.Worlds.TryGetValue(entity.WorldId, out var world))
				{
					ServerWarningHelper.Warning($"Could not find world id {entity.WorldId} for entity {entity.Id} when loading game.");
					ServerGameState.Entities.Remove(entity.Id);
					continue;
				}

				world.Entities[entity.Id] = entity;

				// Only entities in the outside world are added to chunks.
				if (entity.WorldId != outsideWorldId)
					continue;

				var chunk = EntitySController.GetEntityChunk(entity);
				chunk.Entities.Add(entity);
			}

			foreach (var cropModel in ServerGameState.Crops.Values)
			{
				// Every crop is placed in a chunk by its tile position, with no check on which
				// world it belongs to.
				var chunkPos = serverChunkedWorld.TileToChunkPosition(cropModel.TilePosition);
				var chunk = serverChunkedWorld.GetWorldChunk(chunkPos);
				chunk.Crops[cropModel.TilePosition] = cropModel;
			}

			int worldWidth = ServerGameState.WorldTiles.GetLength(0);
			int worldHeight = ServerGameState.WorldTiles.GetLength(1);
			// The height grid matches the size of WorldTiles. Each cell takes the Height of its
			// tile's structure, looked up by the structure's enum value.
			sbyte[,] worldHeights = new sbyte[worldWidth, worldHeight];
			ServerRunState.TileHeights = worldHeights;

			// create world heights
			for (int x = 0; x < worldWidth; x++)
			{
				for (int y = 0; y < worldHeight; y++)
				{
					worldHeights[x, y] = Shared.Data.TileDataBase.Structures[(int)ServerGameState.WorldTiles[x, y].Structure].Height;
				}
			}

			// This runs after the heights are built and after ServerChunkedWorld is set, because
			// the check reads both the tiles and the world size.
			ValidateSpawnTile(false);

			EntitySController.OnWorldGameStateLoaded();
			BuildingsSController.AfterWorldGameStateLoaded();
			CitizensSController.OnWorldEntitiesLoaded();
			TownsServerController.OnWorldGameStateLoaded();
			WildCitizensSController.OnWorldEntitiesLoaded();
			DecorationsSController.AfterBuildingsWorldGameStateLoaded();
			CropServerController.AfterWorldGameStateLoaded();
			BossServerController.AfterWorldGameStateLoaded();
			ServerSystems.ServerDirectorSystem.AfterWorldGameStateLoaded();
		}
	}
}
