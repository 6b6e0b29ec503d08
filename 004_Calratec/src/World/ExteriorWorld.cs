/*
 * Holds the complex entities of one exterior region and switches them between loaded and unloaded.
 * The first SetLoaded fills the entity system from the region's doodads and initializes it; later
 * transitions only call WorldLoad or WorldUnload, guarded by Loaded so repeated calls do nothing.
 */
using Calratec.Database.Doodad;
using Shared;
using Shared.Entity;
using Shared.Entity.Components;
using Calratec.Entities.Bridge;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Helpers;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace Calratec.World;

public class ExteriorWorld
{
	public readonly ExteriorWorldData WorldData;
	public readonly EntitySystem ComplexEntities;
	public readonly Guid WorldId;

	public RectangleF Bounds;
	public Rectangle TileBounds;
	public int TreeLeaf;
	public bool HasHadInitialLoad;
	public bool LoadedThisUpdate;
	public bool Loaded;
	public float UnloadTimer;

	public ExteriorWorld(ExteriorWorldData exteriorWorldData, Rectangle tileBounds, Guid worldId)
	{
		WorldData = exteriorWorldData;
		TileBounds = tileBounds;
		WorldId = worldId;
		// Pixel bounds are the tile bounds scaled by the shared tile size.
		Bounds = new RectangleF(tileBounds.X, tileBounds.Y, tileBounds.Width, tileBounds.Height) * SharedGlobals.TileSize;

		// Sized from the complex doodad count of the shared world data.
		ComplexEntities = new EntitySystem(WorldData.ComplexEntitiesCount)
		{
			Bridge = ClientEntitySystemBridge.Instance,
			WorldHandler = ClientWorldHandlerBridge.Instance,
			WorldId = worldId
		};
        
		ComplexEntities.CollisionGroup.ChecksPerFrame = 2;
	}

	public void Update(GameTime gt)
	{
		ComplexEntities.UpdateAll(gt);
	}

	public void Remove(EntityRemoveInfo removeInfo)
	{
		foreach (var entity in ComplexEntities.GetEntityWrappersPreUpdate())
		{
			// Only entities carrying a Controller component are told about the removal.
			if (entity.Mask.HasFlag(Component.Controller))
			{
				entity.Controller?.OnRemove(removeInfo);
			}
		}
	}

	public void SetLoaded()
	{
		// Marks this update and restarts the unload countdown even when the region is already
		// loaded.
		LoadedThisUpdate = true;
		UnloadTimer = 0f; // Reset unload timer

		if (!Loaded)
		{
			if (!HasHadInitialLoad)
			{
				HasHadInitialLoad = true;
				DoodadDatabaseManager.LoadComplexDoodads(WorldData, ComplexEntities);
				ComplexEntities.Initialize();
			}
			
			Loaded = true;
			ComplexEntities.WorldLoad();
		}
    }

	public void SetUnloaded()
	{
		if (!Loaded) return;
		Loaded = false;
		ComplexEntities.WorldUnload();
	}
}
