/*
 * Wraps the building network calls. One-way messages go out through SendMessage for cheats,
 * removals, deposits and fuel conversion. Request/response calls go through NetworkManager.Get and
 * report back via onResponse and onError callbacks. Incoming building messages are routed by their
 * EventBus names to BuildingsController, BuildingsManager or both. The two
 * internal-resource-storage getters return the GetResponseHandler from Get so the caller can keep
 * hold of the pending request; the other Get wrappers discard it.
 */
using System;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.InternalResourceStorage;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Services
{
	public static class BuildingsService
	{
		/// <summary>
		/// Passes the carpenter building id as ResourcesSourceId. No timeout is given here, so
		/// whatever Get uses by default applies. The response and the byte error code go straight
		/// to the caller's callbacks.
		/// </summary>
		public static void Send_TryUpgradeBuilding(
			Guid buildingInstanceId,
			string constructionId,
			Guid carpenterBuildingId,
			Action<TryUpgradeBuildingResponse> onResponse,
			Action<byte> onError)
		{
			NetworkManager.Get("try-upgrade-building", new TryUpgradeBuildingRequest
			{
				BuildingId = buildingInstanceId,
				ConstructionId = constructionId,
				ResourcesSourceId = carpenterBuildingId
			}, onResponse, onError: onError);
		}
		
		public static void Send_UpgradeBuildingCheat(
			Guid buildingInstanceId,
			string constructionId)
		{
			NetworkManager.SendMessage("upgrade-building-cheat", new UpgradeBuildingCheatMessage
			{
				BuildingId = buildingInstanceId,
				ConstructionId = constructionId
			});
		}
		
		/// <summary>
		/// Takes the same arguments as GetInternalResourceStorageForBuilding but uses the
		/// get-and-listen message name. timeOut defaults to 3 and is passed to Get positionally,
		/// before onError.
		/// </summary>
		public static GetResponseHandler GetAndListenOnInternalResourceStorageForBuilding(
			GetInternalResourceStorageForBuildingMessage msg,
			Action<GetInternalResourceStorageResponse> onResponse,
			Action<byte> onError = null,
			float timeOut = 3)
		{
			return NetworkManager.Get(
				"buildings-get-and-listen-internal-resource-storage", msg, onResponse, timeOut, onError);
		}
		
		public static GetResponseHandler GetInternalResourceStorageForBuilding(
			GetInternalResourceStorageForBuildingMessage msg,
			Action<GetInternalResourceStorageResponse> onResponse,
			Action<byte> onError = null,
			float timeOut = 3)
		{
			return NetworkManager.Get(
				"buildings-get-internal-resource-storage", msg, onResponse, timeOut, onError);
		}
		
		/// <summary>
		/// One-way deposit; onErrorEntityPosition travels in the message unchanged and may be null.
		/// </summary>
		public static void SendDepositEntityIntoStorage(
			Guid entityId,
			Guid buildingId,
			Vector3? onErrorEntityPosition)
		{
			NetworkManager.SendMessage("buildings-deposit-resource-into-storage", new DepositEntityIntoStorageMessage
			{
				BuildingId = buildingId,
				EntityId = entityId,
				OnErrorEntityPosition = onErrorEntityPosition
			});
		}

		public static void SendGetBucketDepleteResourceStorageEndpoint(
			Guid bucketEntityId,
			Guid buildingId,
			string resourceId,
			int amount,
			Action<GetBucketDepleteResourceStorageEndpointResponse> onResponse,
			Action onError)
		{
			// The lambda adapts Get's Action<byte> to the caller's parameterless onError and drops
			// the error code; the null-conditional call makes a null onError harmless. onResponse,
			// however, is bound via onResponse.Invoke when this call is made, so it must not be
			// null.
			NetworkManager.Get<GetBucketDepleteResourceStorageEndpointResponse>("buildings-try-deplete-into-bucket", new GetBucketDepleteResourceStorageEndpointRequest
			{
				BucketEntityId = bucketEntityId,
				BuildingId = buildingId,
				ResourceId = resourceId,
				Amount = amount
			}, onResponse.Invoke, onError: error =>
			{
				onError?.Invoke();
			});
		}
		
		public static void SendGetDepositBucketContentIntoResourceStorageEndpoint(
			Guid bucketEntityId,
			Guid buildingId,
			Action<GetBucketDepositResourceStorageEndpointResponse> onResponse,
			Action onError)
		{
			// Same error adaptation as the deplete call: the error byte is discarded and a null
			// onError is tolerated, while onResponse must be non-null.
			NetworkManager.Get<GetBucketDepositResourceStorageEndpointResponse>("buildings-bucket-try-deposit", new GetBucketDepositResourceStorageEndpointRequest
			{
				BucketEntityId = bucketEntityId,
				BuildingId = buildingId
			}, onResponse.Invoke, onError: error =>
			{
				onError?.Invoke();
			});
		}
		
		public static void Send_RemoveBuilding(
			RemoveBuildingMessage msg)
		{
			NetworkManager.SendMessage("buildings-remove-building", msg);
		}

		public static void Send_TryTurnItemIntoFuelForSource(
			TryTurnItemIntoFuelForSourceMessage msg)
		{
			NetworkManager.SendMessage("buildings-item-to-fuel", msg);
		}

		[EventBus("buildings-new-building-spawned")]
		static void OnReceive_BuildingSpawned(
			BuildingSpawnedMessage msg)
		{
			// The controller gets the instance and citizen slots before the manager receives the
			// full message for the same spawn.
			BuildingsController.BuildingSpawned(
				msg.BuildingInstance, msg.BuildingCitizenSlots);
			
			BuildingsManager.BuildingSpawned(
				msg);
		}

		[EventBus("buildings-update-building-parameters")]
		static void OnReceive_UpdateBuildingParameters(
			UpdateBuildingParametersMessage msg)
		{
			BuildingsController.UpdateBuildingParameters(
				msg);
		}

		[EventBus("building-upgraded")]
		public static void OnReceive_BuildingUpgraded(
			BuildingUpgradedMessage msg)
		{
			BuildingsManager.BuildingUpgraded(
				msg.BuildingInstance, 
				msg.CitizenSlots);
		}

		/// <summary>
		/// Listens on the same name that Send_RemoveBuilding sends on, but expects a
		/// BuildingRemovedMessage rather than a RemoveBuildingMessage.
		/// </summary>
		[EventBus("buildings-remove-building")]
		public static void OnReceive_RemoveBuilding(
			BuildingRemovedMessage msg)
		{
			BuildingsManager.SyncBuildingRemoved(msg);
		}

		[EventBus("buildings-update-buildings-appeal")]
		public static void OnReceive_UpdateBuildingAppeal(
			UpdateBuildingAppealMessage msg)
		{
			BuildingsController.SyncUpdateBuildingAppeal(msg);
		}
	}
}
