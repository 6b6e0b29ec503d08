/*
 * Handles construction sites and construct-in-progress actions over the network. Creating or
 * removing a site sends the message and then runs the matching EventBus handler locally, so this
 * side applies the change without waiting for an echo. Placement requests use NetworkManager.Get
 * and leave the player's PlacingState when the stack runs out or the request fails. Incoming
 * progress updates are written into the player's current construct-action controller, if there is
 * one.
 */
using System;
using Calratec.ActionInProgress;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels.Constructions;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;

namespace Calratec.GameModels.Services
{
	public static class ConstructionSitesService
	{
		public static void CreateConstructionSite(
			CreateConstructionSiteMessage msg)
		{
			// Tell everyone
			NetworkManager.SendMessage("construction-sites-create", msg);

			// Do on this (server)
			OnReceive_CreateConstructionSite(msg);
		}

		/// <summary>
		/// Unlike creation, building a site is only sent; nothing is applied locally here.
		/// </summary>
		public static void BuildConstructionSite(
			BuildConstructionSiteMessage msg)
		{ 
			NetworkManager.SendMessage("build-construction-site-building", msg);
		}

		public static void SendGetPlaceConstruction(
			Guid itemInstanceId,
			Point tilePosition,
			Guid entityId = default,
			Action onError = null)
		{
			// The response decides whether placement mode continues: while items remain in the
			// stack, the player stays in PlacingState to place more.
			NetworkManager.Get(
				"get-place-construction",
				new GetPlaceConstructionRequest
				{
					ItemInstanceId = itemInstanceId,
					TilePosition = tilePosition,
					EntityId = entityId
				},
				(GetPlaceConstructionResponse msg) =>
				{
					// Example: StackCountRemaining 3 returns early and placing continues; 0 falls
					// through and leaves the state.
					if (msg.StackCountRemaining > 0)
					{
						return;
					}

					// The state is checked when the response arrives rather than when the request
					// is sent, so a player who has already left placing is not touched.
					if (Globals.Game.PlayerController.StateMachine.CurrentState is PlacingState placingState)
					{
						placingState.Leave();
					}
				},
				onError: (byte error) =>
				{
					// The caller's callback runs first, then placing is left on any error. onError
					// defaults to null, hence the null-conditional call.
					onError?.Invoke();

					if (Globals.Game.PlayerController.StateMachine.CurrentState is PlacingState placingState)
					{
						placingState.Leave();
					}
				});
		}

		public static void Send_StartConstructActionInProgress(
			StartConstructActionInProgressMessage msg)
		{
			NetworkManager.SendMessage("start-construct-action-in-progress", msg);
		}

		public static void Send_ConstructActionInProgressDoProgress(
			ConstructActionInProgressDoProgressMessage msg)
		{
			NetworkManager.SendMessage("construct-action-in-progress-do-progress", msg);
		}

		public static void Send_StopConstructActionInProgress(
			StopConstructActionInProgressMessage msg)
		{
			NetworkManager.SendMessage("stop-construct-action-in-progress", msg);
		}

		public static void SendRemoveConstructionSite(
			RemoveConstructionSiteMessage msg)
		{
			// Tell everyone
			NetworkManager.SendMessage("construction-sites-remove-construction-site", msg);
			
			// Do on this (server)
			OnReceive_RemoveConstructionSite(msg);
		}

		/// <summary>
		/// Plays the creation sound at the centre of the site's footprint. For example, tile (10,4)
		/// with width 3 and height 2 gives (11.5, 5, 0), which is then scaled by TileSize. The
		/// sound plays before the construction id is checked, so an unknown id still plays it.
		/// </summary>
		[EventBus("construction-sites-create")]
		static void OnReceive_CreateConstructionSite(
			CreateConstructionSiteMessage msg)
		{
			// Play sound
			SoundPlayer.Play3DEventOneShot("event:/buildings/create_construction_site",
				new Vector3(
					msg.TilePosition.X + msg.TileWidth / 2f,
					msg.TilePosition.Y + msg.TileHeight / 2f, 0) * SharedGlobals.TileSize);
			
			var constructionModel = ConstructionDataBase.GetConstructionOrNull(msg.ConstructionId);
			// An unknown construction id is logged, reported through NetworkManager.Desynced with
			// this handler's name, and no site is created.
			if (constructionModel == null)
			{
				WarningHelper.Warning(
					$"Network player placed a construction site for construction ID {msg.ConstructionId}, but we could not find that id.");
				NetworkManager.Desynced(nameof(OnReceive_CreateConstructionSite));
				return;
			}
			
			// The site is built from the message's tile area, ids and town, plus the construction
			// model resolved above.
			ConstructionSitesController.CreateConstructionSite(
				new ConstructionSite(
					msg.TilePosition,
					msg.TileWidth,
					msg.TileHeight,
					constructionModel,
					msg.NewId,
					msg.TownId));
		}

		[EventBus("construction-sites-remove-construction-site")]
		static void OnReceive_RemoveConstructionSite(
			RemoveConstructionSiteMessage msg)
		{
			ConstructionSitesController.RemoveConstructionSite(
				msg.Id);
		}
		
		[EventBus("construction-sites-remove-construction-sites")]
		static void OnReceive_RemoveConstructionSites(
			RemoveConstructionSitesMessage msg)
		{
			// Removes each id in turn through the single-site path; an empty list does nothing.
			foreach (var id in msg.ConstructionSiteIds)
			{
				ConstructionSitesController.RemoveConstructionSite(
					id);
			}
		}

		[EventBus("update-construct-action-in-progress")]
		static void OnReceive_UpdateConstructActionInProgress(
			UpdateConstructActionInProgressMessage msg)
		{
			// Progress updates are ignored when the player has no action in progress.
			if (Globals.Game.PlayerController.CoolerActionInProgress == null)
			{
				return;
			}
			
			// The as cast yields null for any other controller type, which is logged as a warning
			// instead of throwing; the progress value is copied from the message as is.
			var controller = Globals.Game.PlayerController.CoolerActionInProgress.Controller as StandardConstructActionInProgressController;
			if (controller != null)
				controller.CurrentProgress = msg.Progress;
			else
				WarningHelper.Warning($"Received UpdateConstructActionInProgressMessage but the current ActionInProgress does not have a type of StandardConstructActionInProgressController so we don't know what to do.");
		}
	}
}
