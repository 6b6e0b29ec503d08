/*
 * Handles furniture on the client. Placement, pickup and style requests go to the server, and
 * looting, placement and style messages come back through the event bus into the furniture
 * controllers and managers.
 */
using ObteRa.EventBus;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.Entities.Serialization;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Furniture;
using ObteRa.MessageModels.Entities.Carrier;
using ObteRa.MessageModels.Entities.Movable;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;
using static Calratec.GameModels.Models.Constructions.ConstructionSite;
using Calratec.GameModels.Managers;

namespace Calratec.GameModels.Services;

public static class FurnitureService
{
	#region EventBus

	[EventBus("furniture-looted", blocking: true)]
	public static void OnReceive_FurnitureLooted(FurnitureLootedMessage msg)
	{
		FurnitureGameStateController.ModifyFurnitureAmount(msg.FurnitureId, msg.Amount);
	}

	#endregion EventBus!

	#region TCP
	/// <summary>
	/// The result comes back through onResponse within 2 seconds; otherwise onError receives the
	/// error byte.
	/// </summary>
	public static void Send_GetTryPlaceFurniture(
		string furnitureId, Vector3 placingPosition, int rotation, int alternate, int style, Guid entityId, 
		Action<GetPlaceFurnitureResponse> onResponse, Action<byte>? onError)
	{
		NetworkManager.Get(
			"get-place-furniture",
			new GetPlaceFurnitureMessage
			{
				Position = placingPosition,
				FurnitureId = furnitureId,
				Rotation = rotation,
				Alternate = alternate,
				Style = style,
				EntityId = entityId
			},
			onResponse,
			2f,
			onError
		);
	}
	#endregion TCP!

	#region RESPONSES

	/// <summary>
	/// Always plays the default placement sound, then spawns the model. The VFX radius is half the
	/// shape's bounding width, or 4 when there is no shape. Nothing is shown if the spawn returns
	/// null.
	/// </summary>
	[EventBus("furniture-placed", blocking: true)]
	public static void OnReceive_ConstructionSpawnEntity(FurniturePlacedMessage msg)
	{
		var model = msg.Model;
		
		SoundPlayer.Play3DEventOneShot("event:/buildings/place_entity", model.Position);
		
		var entity = EntityController.SpawnEntity(model);

		if (entity is not null)
		{
			if (entity.Mask.HasFlags(Component.Shape) && entity.Shape is not null)
				ConstructionSitesSystem.ConstructionBuiltVfx(entity.Position, entity.Shape.BoundingBox.Width / 2f);
			else
			{
				ConstructionSitesSystem.ConstructionBuiltVfx(entity.Position, 4f);
			}
		}
	}


	/// <summary>
	/// Sends an optional single entity id and an array of ids in one request, with a 2 second
	/// timeout.
	/// </summary>
	public static void Send_GetPickupFurniture(Guid? pickupEntityId, 
		Guid[] pickupList,
		Action<GetPickupFurnitureResponse> onResponse, Action<byte>? onError)
	{
		NetworkManager.Get(
			"get-pickup-furniture",
			new GetPickupFurnitureMessage
			{
				EntityId = pickupEntityId,
				EntityIds = pickupList,
			},
			onResponse,
			2f,
			onError
		);
	}
	public static void Send_FurnitureChangeStyle(
		Guid entityId, int rotation, int alternate, int style)
	{
		NetworkManager.SendMessage("furniture-change-style", new FurnitureChangeStyleMessage
			{
				EntityId = entityId,
				Rotation = rotation,
				Alternate = alternate,
				Style = style
			}
		);
	}

	/// <summary>
	/// The message's Frame value goes to SyncFurnitureStyle together with rotation and alternate.
	/// </summary>
	[EventBus("furniture-frame", blocking: true)]
	public static void OnReceive_FurnitureStyle(FurnitureStyleMessage msg)
	{
		FurnitureManager.SyncFurnitureStyle(msg.EntityId, msg.Rotation, msg.Alternate, msg.Frame);
	}

	#endregion RESPONSES of TCP!
}
