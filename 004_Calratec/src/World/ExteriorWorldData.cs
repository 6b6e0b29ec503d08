/*
 * Builds and caches the shared data for an exterior map: its doodad entities, 3D terrain, terrain
 * collisions and height lookup. LoadExteriorWorldData returns the cached instance for a map name,
 * compared without regard to case, and only builds one when the world loader finds the map.
 */
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.Multiplayer.Services;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Collision;
using Shared.Entity;
using Shared.Models;
using Shared.Text;
using Shared.World;
using System;
using System.Collections.Generic;

namespace Calratec.World;

public class ExteriorWorldData
{
	public static readonly Dictionary<string, ExteriorWorldData> LoadedWorlds =
		new Dictionary<string, ExteriorWorldData>(StringComparer.OrdinalIgnoreCase);

	public readonly DorleZa.Shared.Models.World SharedWorld;
	public readonly EntitySystem EntitySystem;
	public readonly int ComplexEntitiesCount;
	public readonly World3D World3D;
	public readonly HeightAtPointLookUp HeightAtPointLookup;
	public readonly CollisionTerrainGroup TerrainCollisions;
	public readonly Point Size;

	public ExteriorWorldData(DorleZa.Shared.Models.World sharedWorld)
	{
		SharedWorld = sharedWorld;
		Size = new Point(sharedWorld.Map.HorizontalTiles, sharedWorld.Map.VerticalTiles);
		(var entityCount, var complexEntityCount) = DoodadDatabaseManager.CountDoodads(sharedWorld);
		ComplexEntitiesCount = complexEntityCount;
		EntitySystem = new EntitySystem(entityCount);
		
		DoodadDatabaseManager.LoadNonComplexDoodads(this);
		EntitySystem.CollisionGroup.SetupSimpleEntitiesOnly(EntitySystem);

		World3D = new World3D();
		World3D.CreateFromTerrain(sharedWorld.Terrains);
		// The collision group is sized from World3D objects, so CreateFromTerrain has to run
		// first.
		TerrainCollisions = new CollisionTerrainGroup(World3D.Objects.Count);
		World3D.GenerateCollisions(TerrainCollisions, Vector2.Zero);
		HeightAtPointLookup = World3D.GenerateHeightAtPointLookUp();
	}

	public static ExteriorWorldData LoadExteriorWorldData(string mapName)
	{
		if (LoadedWorlds.TryGetValue(mapName, out var cached))
		{
			return cached;
		}

		var sharedWorld = WorldLoader.LoadWorld(mapName);

		// On failure the client is disconnected and a blank 16 x 16 world is returned without
		// caching, so a later call tries the map again.
		if (sharedWorld == null)
		{
			ConnectService.ErrorDisconnect(DisconnectReason.ConnectionError,
				StringDefinitions.GetFormatString("ConnectionError_Content2", mapName, "0x0"));
			return new ExteriorWorldData(new DorleZa.Shared.Models.World(Globals.GraphicsDevice, 16, 16));
		}

		cached = new ExteriorWorldData(sharedWorld);
		LoadedWorlds[mapName] = cached;
		return cached;
    }
}
