/*
 * Sends crop planting, harvesting and clearing requests, and applies incoming crop messages to
 * CropController. Farmland watering and drying are also passed to WorldTileManager.
 * CropManager.OnPlayerHarvestedCrop is called both for crop updates flagged as player-harvested
 * and for removals of that type. SendGetPlaceCrop follows the construction placement request: it
 * keeps the player in PlacingState while items remain and leaves it once the stack is empty or the
 * request fails.
 */
using System;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer.Network;
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels.Crops;
using Microsoft.Xna.Framework;
using Shared;

namespace Calratec.GameModels.Services
{
	public static class CropService
	{
		public static void SendPlaceCrop(
			Point tilePosition,
			string cropId)
		{
			NetworkManager.SendMessage("spawn-crop", new SpawnCropMessage
			{
				CropId = cropId,
				TilePosition = tilePosition
			});
		}

		public static void SendPlayerHarvestCrop(
			Point tilePosition)
		{
			NetworkManager.SendMessage("harvest-crop", new HarvestCropMessage
			{
				TilePosition = tilePosition
			});
		}

		[EventBus("update-crop")]
		public static void OnReceive_UpdateCrop(
			CropUpdateMessage message)
		{
			// The manager call comes only for player harvests and runs before the stage change is
			// applied.
			if (message.HarvestedByPlayer)
			{
				CropManager.OnPlayerHarvestedCrop(message.TilePosition);
			}

			CropController.UpdateCrop(
				message.TilePosition,
				message.Stage);
		}
			
		[EventBus("spawn-crop")]
		public static void OnReceive_PlaceCrop(
			SpawnCropMessage message)
		{
			// Crops from spawn messages always start at stage 0; PlantedByPlayer is taken from the
			// message.
			CropController.PlaceCrop(
				message.TilePosition,
				message.CropId,
				0,
				false,
				message.PlantedByPlayer);
		}

		[EventBus("remove-crop")]
		public static void OnReceive_RemoveCrop(
			RemoveCropMessage message)
		{
			// RemoveType is a byte compared against the RemoveTypes enum values. Any other value
			// skips both effects, but the crop is still removed below.
			if (message.RemoveType == (byte)RemoveCropMessage.RemoveTypes.PlayerHarvested)
			{
				CropManager.OnPlayerHarvestedCrop(message.TilePosition);
			}
			else if (message.RemoveType == (byte)RemoveCropMessage.RemoveTypes.ConstructionBeingBuilt)
			{
				ConstructionSitesSystem.ConstructionBuiltVfx(
					message.TilePosition.ToVector3Xy() * SharedGlobals.TileSize, 8);
			}
			
			CropController.RemoveCrop(
				message.TilePosition);
		}

		[EventBus("water-crops")]
		public static void OnReceive_WaterCrop(
			WaterCropsMessage message)
		{
			// The tile layer and the crop layer get the same position list, tiles first; drying
			// below follows the same order.
			WorldTileManager.WaterFarmland(
				message.TilePositions);
			
			CropController.WaterCrops(
				message.TilePositions);
		}

		[EventBus("dry-farmland")]
		public static void OnReceive_DryFarmland(
			DryFarmlandMessage message)
		{
			WorldTileManager.DryFarmland(
				message.TilePositions);
			
			CropController.DryFarmland(
				message.TilePositions);
		}

		public static void SendGetPlaceCrop(
			Guid itemInstanceId,
			Point tilePosition,
			Action onError)
		{
			NetworkManager.Get(
				"get-place-crop",
				new GetPlaceCropRequest
				{
					ItemInstanceId = itemInstanceId,
					TilePosition = tilePosition
				},
				(GetPlaceCropResponse msg) =>
				{
					if (msg.StackCountRemaining > 0)
					{
						return;
					}

					if (Globals.Game.PlayerController.StateMachine.CurrentState is PlacingState placingState)
					{
						placingState.Leave();
					}
				},
				onError: error =>
				{
					// onError has no default and is invoked without a null check, so callers must
					// pass one.
					onError();
					
					if (Globals.Game.PlayerController.StateMachine.CurrentState is PlacingState placingState)
					{
						placingState.Leave();
					}
				});
		}
		public static void Send_TryRemoveCrop(Point point)
		{
			NetworkManager.SendMessage("clear-crop", 
				new ClearCropMessage {TilePosition = point});
		}
	}
}
