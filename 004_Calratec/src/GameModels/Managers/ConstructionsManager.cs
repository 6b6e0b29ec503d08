/*
 * Sends placement and removal requests for constructions. Furniture also gets an entity spawned
 * locally before the server answers. That entity is created with an id chosen on the client, and
 * the same id goes out with the placement request. The callback passed with the request despawns
 * the entity if it still exists. Other construction types only send the request.
 */
using ObteRa.ServerServices;
using Calratec.Database;
using Calratec.Entities.Controllers.Other;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.Sound;
using ObteRa.Toolkit;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Construction;
using Shared.Models.Items;
using Microsoft.Xna.Framework;
using ImGuiNET;
using System;

namespace Calratec.GameModels.Managers;

public static class ConstructionsManager
{
	public static void TryPlaceConstruction(Point tilePosition, ConstructionModel construction, ItemInstanceModel item)
	{
		if (construction.Type == ConstructionType.Furniture)
		{
			// Furniture spawns the entity model whose id is parsed from SpawnedId. If the value
			// does not parse, nothing is sent.
			if (!Guid.TryParse(construction.SpawnedId, out var entityModelId))
				return;

			Guid controlledEntityId = Guid.NewGuid();
			ConstructionTileArea constructionTileArea = construction.ConstructionSpaceInfo.GetMainArea;
			Rectangle tileBounds = new(tilePosition.X, tilePosition.Y, constructionTileArea.TileBounds.Width, constructionTileArea.TileBounds.Height);

			// The entity is placed at the center of the tile bounds built from the given corner
			// and the main area's size, plus the construction's spawn offset.
			EntityWrapper? entity = EntityController.SpawnEntityBase(entityModelId, TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds).ToVector3Xy() + construction.SpawnOffset, controlledEntityId, GameState.CurrentWorld.Id, true, false);

			if (entity is null)
			{
				return;
			}

			ConstructionSitesService.SendGetPlaceConstruction(item.Id,
				tilePosition,
				controlledEntityId,
				() =>
				{
					// The entity is looked up by its id because the local reference may already be
					// gone when the callback runs.
					if (!GameState.Entities.TryGetValue(controlledEntityId, out var entity))
						return;

					EntityController.ForgetEntity(entity, new EntityRemoveInfo()
					{
						RemoveType = EntityRemoveType.Despawn
					}, false);
				});

			if (entity.Controller is FurnitureController)
			{
				Calratec.Globals.Game.ClientEventBusManager.SendEvent("furniture-placed", string.Empty, true);
			}
		}
		else
		{
			ConstructionSitesService.SendGetPlaceConstruction(item.Id, tilePosition);
		}
	}

	public static void SpawnConstructionCheat(string id, Vector2 position)
	{
		// The cheat is tied to the closest town, or to none when no town is found.
		ConstructionsService.SendCreateConstructionCheat(id, position, TownsManager.GetClosestTown(position)?.Model.Id);
	}

	public static bool TryRemoveConstructionAtTile(Point point, Guid townId)
	{
		if (!GameState.TryGetTown(townId, out var town))
		{
			return false;
		}

		// Only the first building in the town whose bounds contain the tile is removed. A missing
		// town returns false.
		foreach (var buildingId in town.Model.BuildingIds)
		{
			if (GameState.TryGetBuilding(buildingId, out var building) && building.Model.TileBounds.Contains(point))
			{
				return BuildingsManager.TryRemoveBuilding(building.Model.Id);
			}
		}

		return false;
	}
}
