/*
 * Sends decoration upgrade and removal requests and routes incoming decoration messages to
 * DecorationsManager or DecorationsController. The upgrade request reuses the building upgrade
 * response type. Building DecorationRemovedArgs needs the decoration still present in GameState,
 * so removal messages for unknown ids are dropped.
 */
using System;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Constructions;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.Decorations;

namespace Calratec.GameModels.Services
{
	public static class DecorationsService
	{
		public static void Send_TryUpgradeDecoration(
			Guid decorationInstanceId,
			string constructionId,
			Guid carpenterBuildingId,
			Action<TryUpgradeBuildingResponse> onResponse,
			Action<byte> onError)
		{
			NetworkManager.Get("try-upgrade-decoration", 
				new TryUpgradeDecorationRequest
				{
					DecorationId = decorationInstanceId,
					ConstructionId = constructionId,
					ResourcesSourceId = carpenterBuildingId
				},
				onResponse,
				onError: onError);
		}
		
		public static void Send_RemoveDecoration(
			RemoveDecorationMessage msg)
		{
			NetworkManager.SendMessage("decorations-remove-decoration", msg);
		}

		[EventBus("decoration-spawned")]
		static void OnReceive_DecorationSpawned(
			DecorationSpawnedMessage msg)
		{
			DecorationsManager.SyncDecorationSpawned(msg);
		}

		[EventBus("decoration-removed")]
		static void OnReceive_DecorationRemoved(
			RemoveDecorationMessage msg)
		{
			// The construction and decoration data ids are read from the live model, so the lookup
			// happens before the controller removes it. An id missing from GameState returns with
			// no effect.
			if (!GameState.TryGetDecoration(msg.DecorationId, out Decoration decoration))
			{
				return;
			}

			DecorationsController.SyncDecorationRemoved(
				new DecorationRemovedArgs
				{
					DecorationId = msg.DecorationId,
					ConstructionId = decoration.Model.ConstructionId,
					DecorationDataId = decoration.Model.DecorationId
				});
		}

		[EventBus("decoration-upgraded")]
		static void OnReceive_DecorationUpgraded(
			DecorationUpgradedMessage msg)
		{
			DecorationsManager.SyncDecorationUpgraded(msg);
		}
	}
}
