/*
 * Connects client entity logic to the server. Send methods wrap entity ids and parameters in
 * message objects and pass them to NetworkManager under string topics; Get calls also add a
 * timeout and a response callback. Handlers marked with EventBus attributes receive incoming
 * topics and pass each payload to EntityController or EntityManager, which hold the entity state.
 * World entity loading is the one path that shares state: the request marks the interior world as
 * loading, and the response sets a building context in TempState around the spawns and clears it
 * afterwards. The class itself holds no fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.Entities;
using ObteRa.Entities.Serialization;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Entities.Carrier;
using ObteRa.MessageModels.Entities.Movable;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Components;
using Calratec.GameModels.Managers;
using static Calratec.GameModels.Models.Constructions.ConstructionSite;

namespace Calratec.GameModels.Services;

public static class EntityService
{
	/// <summary>
	/// Does nothing when id is Guid.Empty, and the caller gets no signal that the request was
	/// skipped.
	/// </summary>
	public static void SendRequestRemoveEntity(Guid id, EntityRemoveInfo info)
	{
		if (id == Guid.Empty)
			return;
		
		var msg = new RemoveEntityMessage
			{
				EntityRemoveInfo = info,
				EntityId = id,
			};
		
		NetworkManager.SendMessage(
			"request-remove-entity",
			msg
		);
	}
	
	public static void SendEntitiesInfo(EntitiesInfoMessage message)
	{
		NetworkManager.SendMessage(
			"entities-info",
			message
		);
	}

	public static void SendRequestSpawnEntities(RequestSpawnEntitiesMessage message)
	{
		NetworkManager.SendMessage(
			"request-spawn-entities",
			message
		);
	}
	
	public static void SendRequestSpawnEntity(RequestSpawnEntityMessage message)
	{
		NetworkManager.SendMessage(
			"request-spawn-entity",
			message
		);
	}
	
	
	#region Drop Tables

	public static void SendEntityDieAndDropGoods(EntityDieAndDropGoodsMessage message)
	{
		NetworkManager.SendMessage(
			"droptable-entity-die-and-drop-goods",
			message
		);
	}
	
	public static void SendEntityDieAndSpawnEntities(EntityDieAndSpawnEntitiesMessage message)
	{
		NetworkManager.SendMessage(
			"entity-die-and-spawn-entities",
			message
		);
	}
	
	public static void SendSetExclusiveParameterValueAndSpawnEntities(SetExclusiveEntityParameterValueAndSpawnEntitiesMessage message)
	{
		NetworkManager.SendMessage(
			"entity-set-exclusive-parameter-value-and-spawn-entities",
			message
		);
	}
	#endregion Drop Tables!
	
	#region World

	/// <summary>
	/// Marks the interior world as loading before anything is sent, then asks for all entities of
	/// worldId with a 1 second timeout and silence set. The reply is paired with the requested id
	/// so OnReceive_GetWorldEntitiesResponse can throw it away if the current world has changed in
	/// the meantime.
	/// </summary>
	public static void GetWorldEntities(Guid worldId) // Request
	{
		InteriorWorldHandler.IsLoading = true;
		
		var msg = new GetWorldEntitiesMessage
			{
				WorldId = worldId,
			};
		
		var dt = NetworkManager.Get<GetWorldEntitiesResponse>(
			"get-world-entities",
			msg,
			(response) => OnReceive_GetWorldEntitiesResponse(worldId, response.Entities),
			1f,
			silence: true
		);
	}

	public static void SendEntityDieAndSpawnWorldItems(EntityDieAndSpawnWorldItemsMessage message)
	{
		NetworkManager.SendMessage(
			"entity-die-and-spawn-world-items",
			message
		);
	}
	
	/// <summary>
	/// Sends the same message type on the same topic as SendEntityDieAndSpawnWorldItems, so both
	/// calls reach the server in the same form.
	/// </summary>
	public static void SendEntityDieAndDropInventory(EntityDieAndSpawnWorldItemsMessage message)
	{
		NetworkManager.SendMessage(
			"entity-die-and-spawn-world-items",
			message
		);
	}
	#endregion World!

	#region ExternalRemove

	/// <summary>
	/// Sends the raw id as the payload instead of a message object. An empty id is skipped, as in
	/// SendRequestRemoveEntity.
	/// </summary>
	public static void SendRequestRemoveEntitySilent(Guid entityId)
	{
		if (entityId == Guid.Empty)
			return;

		NetworkManager.SendMessage("request-remove-entity-silent", entityId);
	}

	#endregion Remove!
	
	#region InfoUpdate

	/// <summary>
	/// The state value goes out unchanged next to the parameter map. Empty ids are rejected before
	/// the message is built.
	/// </summary>
	public static void SendUpdateEntityParameters(Guid entityId, Dictionary<string, string> parameters, int state)
	{
		if (entityId == Guid.Empty)
			return;
		
		var msg = new UpdateEntityParametersMessage
			{
				Parameters = parameters,
				EntityId = entityId,
				State = state,
			};

		NetworkManager.SendMessage("update-entity-parameters", msg);
	}
	
	public static void SendUpdateEntityParameter(Guid entityId, string parameterName, string parameterValue, int state)
	{
		if (entityId == Guid.Empty)
			return;

		var msg = new UpdateEntityParameterMessage
			{
				Key = parameterName,
				Value = parameterValue,
				EntityId = entityId,
				State = state,
			};
		
		NetworkManager.SendMessage("update-entity-parameter", msg);
	}

	#endregion InfoUpdate!
	
	#region BucketContentSet!

	/// <summary>
	/// Passes the typed response to the caller's callback and reduces any error byte to a plain
	/// onError call, which may be null. The timeout is 1 second.
	/// </summary>
	public static void SendGetSetBucketContent(GetSetBucketContentRequest msg, Action<GetSetBucketContentResponse> onResponse, Action? onError)
	{
		NetworkManager.Get("set-bucket-content", msg, (GetSetBucketContentResponse action) => onResponse(action), 1f, (byte error) => {
			onError?.Invoke();
		}, false);
	}

	#endregion BucketContentSet!
	
	#region Knockback

	/// <summary>
	/// The knockback start position is read from the entity when the call is made, and is sent
	/// together with the given velocity and duration.
	/// </summary>
	public static void SendSetKnockback(EntityWrapper entity, Vector3 velocity, float duration)
	{
		var msg = new SetKnockbackMessage
			{
				EntityId = entity.Id,
				Duration = duration,
				KnockbackPosition = entity.Position,
				KnockbackVelocity = velocity,
			};

		NetworkManager.SendMessage("set-knockback", msg);
	}

	#endregion
	
	#region Carrier

	public static void Send_TryAttach(AttachEntityRequest msg, Action<AttachEntityResponse> onResponse, Action<byte>? onError)
	{
		NetworkManager.Get(
			"try-attach",
			msg,
			onResponse,
			1f, // 1 second timeout
			onError
		);
	}

	public static void SendDetach(DetachEntityMessage msg)
	{
		NetworkManager.SendMessage("entity-detach", msg);
	}
	
	#endregion Carrier!

	#region Movable
	public static void SendThrow(ThrowEntityMessage msg)
	{
		NetworkManager.SendMessage(
			"entity-throw",
			msg
		);
	}
	
	public static void SendCatapult(CatapultEntityMessage msg)
	{
		NetworkManager.SendMessage(
			"entity-catapult",
			msg
		);
	}
	#endregion
	
	public static void SendEntityInteract(Guid interactedEntityId, Guid interactedWorldId)
	{
		NetworkManager.SendMessage(
			"entity-interact",
			new EntityInteractMessage
			{
				InteractedEntityId = interactedEntityId,
				InteractedWorldId = interactedWorldId
			}
		);
	}
	
	/// <summary>
	/// Sends on "ecm", the same topic and message type that OnReceive_EntityControllerMessage
	/// handles.
	/// </summary>
	public static void SendEntityControllerMessage(EntitiesControllerMessage msg)
	{
		NetworkManager.SendMessage(
			"ecm",
			msg
		);
	}

	[EventBus("spawn-entity", blocking: true)]
	public static void OnReceive_SpawnEntity(ServerEntityModel model)
	{
		EntityController.SpawnEntity(model);
	}
	
	/// <summary>
	/// Plays the message's placement sound, or the default place sound when that id is blank,
	/// before spawning. If the spawn returns null, the method stops with no VFX and no event. The
	/// VFX radius is half the shape's bounding width when the entity has a shape component, for
	/// example width 48 gives 24; otherwise it is a fixed 16.
	/// </summary>
	[EventBus("construction-spawn-entity", blocking: true)]
	public static void OnReceive_ConstructionSpawnEntity(ConstructionSpawnEntityMessage msg)
	{
		var model = msg.Model;
		
		SoundPlayer.Play3DEventOneShot(
			string.IsNullOrWhiteSpace(msg.PlacementSoundId) ?
				"event:/buildings/place_entity" : 
				msg.PlacementSoundId, 
			model.Position
		);
		
		var entity = EntityController.SpawnEntity(model);

		if (entity is null)
			return;

		if (entity.Mask.HasFlags(Component.Shape) && entity.Shape is not null)
			ConstructionSitesSystem.ConstructionBuiltVfx(entity.Position, entity.Shape.BoundingBox.Width / 2f);
		else
		{
			ConstructionSitesSystem.ConstructionBuiltVfx(entity.Position, 16);
		}
		
		// The "player-built-construction" event fires only when a construction site id is present,
		// and it carries ConstructionId rather than the site id.
		if (msg.ConstructionSiteId != null)
		{
			Globals.Game.ClientEventBusManager.SendEvent("player-built-construction", msg.ConstructionId);
		}
	}
	
	[EventBus("spawn-entities", blocking: true)]
	public static void OnReceive_SpawnEntities(SpawnEntitiesMessage msg)
	{
		foreach (var model in msg.Entities)
			EntityController.SpawnEntity(model);
	}
	
	[EventBus("remove-entity", blocking: true)]
	public static void OnReceive_RemoveEntity(RemoveEntityMessage message)
	{
		EntityManager.SyncRemoveEntity(message.EntityId, message.EntityRemoveInfo, message.DamageResult);
	}
	
	[EventBus("remove-entities", blocking: true)]
	public static void OnReceive_RemoveEntities(RemoveEntitiesMessage message)
	{
		EntityManager.SyncRemoveEntities(message);
	}
	
	[EventBus("entities-info", blocking: true)]
	public static void OnReceive_EntitiesInfo(EntitiesInfoMessage message)
	{
		EntityManager.UpdateEntitiesInfo(message);
	}

	[EventBus("entity-deal-damage", blocking: true)]
	public static void OnReceive_DealDamage(DealDamageMessage message)
	{
		EntityManager.DealDamage(message);
	}
	
	/// <summary>
	/// Ignores the response if the current world is no longer the requested one. During spawning,
	/// TempState holds the building this world belongs to and its offset: the tile location times
	/// the tile size. For example, tile (3, 5) with a tile size of 16 gives 48 and 80. Without a
	/// matching building, the context is null and the offset is zero.
	/// </summary>
	public static void OnReceive_GetWorldEntitiesResponse(Guid worldId, IReadOnlyCollection<ServerEntityModel> entities)
	{
		if (GameState.CurrentWorld.Id != worldId)
			return;
			
		var currWorld = GameState.CurrentWorld;
		if (currWorld.BuildingId != null && GameState.Buildings.TryGetValue(currWorld.BuildingId.Value, out Building building))
		{
			TempState.CurrentlyUpdatingBuilding = building;
			TempState.CurrentlyUpdatingBuildingOffset = building.Model.TileBounds.Location.ToVector3Xy() * SharedGlobals.TileSize;
		}
		else
		{
			TempState.CurrentlyUpdatingBuilding = null;
			TempState.CurrentlyUpdatingBuildingOffset = Vector3.Zero;
		}
		
		foreach (var entityModel in entities)
		{
			EntityController.SpawnEntity(entityModel);
		}

		// Clears the shared building context so that spawns made outside this method are not
		// shifted by the offset.
		TempState.CurrentlyUpdatingBuilding = null;
		TempState.CurrentlyUpdatingBuildingOffset = Vector3.Zero;
	}

	[EventBus("update-entity-health", blocking: true)]
	public static void OnReceive_UpdateEntityHealth(UpdateEntityHealthMessage message)
	{
		EntityController.UpdateEntityHealth(message.EntityId, message.Health);
	}
	
	[EventBus("update-entity-parameters", blocking: true)]
	public static void OnReceive_UpdateEntityParameters(UpdateEntityParametersMessage msg)
	{
		EntityController.UpdateEntityParameters(msg.EntityId, msg.Parameters, msg.State);
	}
	
	[EventBus("update-entity-parameter", blocking: true)]
	public static void OnReceive_UpdateEntityParameter(UpdateEntityParameterMessage msg)
	{
		EntityController.UpdateEntityParameter(msg.EntityId, msg.Key, msg.Value, msg.State);
	}
	
	[EventBus("update-entity-state", blocking: true)]
	public static void OnReceive_UpdateEntityState(UpdateEntityStateMessage msg)
	{
		EntityController.UpdateEntityState(msg.EntityId, msg.State);
	}
	
	#region Movable
	
	[EventBus("entity-throw", blocking: true)]
	public static void OnReceive_Throw(ThrowEntityMessage msg)
	{
		EntityManager.SyncThrow(msg);
	}
	
	#endregion
	
	#region Carrier

	/// <summary>
	/// Applies the attach for whichever side is known locally. With both entities present it runs
	/// the full attach. With only the carrier, it records the target id on the carrier. With only
	/// the target, it records the carrier id on the target. With neither, it does nothing.
	/// </summary>
	[EventBus("entity-attach", blocking: true)]
	public static void OnReceive_Attach(AttachEntityRequest msg)
	{
		if (GameState.Entities.TryGetValue(msg.CarrierEntityId, out var carrierEntity))
		{
			if (GameState.Entities.TryGetValue(msg.TargetEntityId, out var carriedEntity))
			{
				EntityManager.TryAttach(carrierEntity, carriedEntity, msg.AttachPriority, true);
			}
			else
			{
				carrierEntity.CarriedId = msg.TargetEntityId;
			}
		}
		else if (GameState.Entities.TryGetValue(msg.TargetEntityId, out var entity))
		{
			entity.CarrierId = msg.CarrierEntityId;
		}
	}
	
	[EventBus("entity-detach", blocking: true)]
	public static void OnReceive_Detach(DetachEntityMessage msg)
	{
		// An unknown carrier id ends the call without detaching anything.
		if (!GameState.TryGetEntity(msg.CarrierEntityId, out var requestingEntity, nameof(OnReceive_Detach)))
			return;
		
		EntityManager.Detach(requestingEntity, msg.DetachPosition);
	}
	
	
	#endregion
	
	#region servernetworkupdates!

	#region Signal
	
	/// <summary>
	/// Reads a binary stream instead of a message object and has no EventBus attribute, so it runs
	/// only when called directly. The serializer returns general and immovable entity updates plus
	/// a processing delay. The delay becomes a TimeSpan in ticks of 100 ns, so 10,000 is one
	/// millisecond.
	/// </summary>
	public static void OnReceive_EntitiesInfo2(Stream memoryStream)
	{
		List<EntityInfoMessage2> entityInfoMessages;
		List<ImmovableEntityInfoMessage2> immovableInfoMessages;
		(entityInfoMessages, immovableInfoMessages, var processingDelay) = EntityInfoSerializer.Read(memoryStream);
		EntityManager.UpdateEntitiesInfo(entityInfoMessages, immovableInfoMessages, new TimeSpan(processingDelay));
	}
	#endregion

	[EventBus("ecm", blocking: true)]
	public static void OnReceive_EntityControllerMessage(EntitiesControllerMessage msg)
	{
		EntityManager.HandleEntityControllerMessage(msg);
	}

	[EventBus("efx", blocking: true)]
	public static void OnReceive_EntityVfxMessage(EntityVfxMessage msg)
	{
		EntityManager.HandleEntityVfxMessage(msg);
	}

	[EventBus("animation", blocking: true)]
	public static void OnReceive_EntityAnimationMessage(EntityAnimationMessage msg)
	{
		EntityManager.HandleEntityAnimationMessage(msg);
	}

	[EventBus("signal", blocking: true)]
	public static void OnReceive_EntitySignalMessage(EntitySignalMessage msg)
	{
		EntityManager.HandleEntitySignalMessage(msg);
	}

	/// <summary>
	/// Has the same name as the animation handler but is a separate overload that takes
	/// UpdateEntityPositionMessage. It passes on only the entity id and position.
	/// </summary>
	[EventBus("entity-position", blocking: true)]
	public static void OnReceive_EntityAnimationMessage(UpdateEntityPositionMessage msg)
	{
		EntityController.HandleUpdateEntityPositionMessage(msg.EntityId, msg.Position);
	}
	
	#endregion
	
	
}
