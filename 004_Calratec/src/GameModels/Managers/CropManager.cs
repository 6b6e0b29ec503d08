/*
 * Wraps crop actions so the local crop state changes right away and the server is told afterwards.
 * Placement and harvest change CropController state before sending through CropService. The
 * placement callback rolls back a crop only if it is still the untouched one placed here.
 */
using Calratec.Database;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.ServerControllers;
using Shared;
using Shared.Models.Items;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Managers;

public static class CropManager
{
	public static CropServerController.CanPlantCropResult CheckIsValidPlantLocation(CropData cropData, Point tilePosition)
	{
		// The rule is shared with the server controller and runs against the client's world tiles
		// and biome map.
		return CropServerController.SharedCanSpawnCrop(cropData, tilePosition, false, GameState.WorldTiles, GameState.BiomeIds);
	}

	public static void HarvestCrop(ClientCropModel crop)
	{
		if (!crop.IsGrown)
			return;

		if (crop.Data.AllowRepeatableHarvest)
		{
			// A repeatable crop returns to its second-to-last stage. With 5 stages it goes back to
			// stage 3. A non-repeatable crop is removed.
			crop.Stage = crop.Data.StageCount - 2;
		}
		else
		{
			CropController.RemoveCrop(crop.TilePosition);
		}

		CropService.SendPlayerHarvestCrop(crop.TilePosition);
	}

	public static void TryPlaceCrop(CropData cropData, Point tilePosition, ItemInstanceModel item)
	{
		if (CropDisplayDataBase.GetCropDisplayDataOrNull(cropData.DisplayId) is null)
			return;

		CropController.PlaceCrop(tilePosition, cropData.Id);

		CropService.SendGetPlaceCrop(item.Id, tilePosition, () =>
		{
			if (!GameState.Crops.TryGetValue(tilePosition, out var crop))
				return;

			// The rollback skips a tile that now holds a different crop or one that has grown past
			// stage 0.
			if (crop.Data.Id != cropData.Id || crop.Stage != 0)
				return;

			CropController.RemoveCrop(tilePosition);
		});
	}

	public static void OnPlayerHarvestedCrop(Point tilePosition)
	{
		Vector3 soundCenter = tilePosition.ToVector3Xy() * SharedGlobals.TileSize;
		// The harvest sound is raised to height 16 above the tile's world position.
		soundCenter.Z = 16;
		SoundPlayer.Play3DEventOneShot("event:/environment/harvest", soundCenter);
	}

	public static void TryRemoveCrop(Point point)
	{
		CropService.Send_TryRemoveCrop(point);
		CropController.RemoveCrop(point);
		ConstructionSitesSystem.ConstructionBuiltVfx(point.ToVector3Xy() * SharedGlobals.TileSize, 8);
		SoundPlayer.Play3DEventOneShot("event:/buildings/construction_remove", point.ToVector3Xy() * SharedGlobals.TileSize);
	}
}
