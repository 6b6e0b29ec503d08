/*
 * Sends citizen requests and messages and routes incoming citizen updates by EventBus name to
 * CitizenController. The two Get wrappers return the GetResponseHandler and default timeOut to 3;
 * the other sends are one-way SendMessage calls. Stopping listening is the one outgoing call that
 * also changes local state at once.
 */
using System;
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Citizens;
using ObteRa.ServerServices;

namespace Calratec.GameModels.Services
{
	public static class CitizenService
	{
		public static GetResponseHandler GetAndListenToCitizens(
			GetAndListenToCitizensRequest msg,
			Action<GetAndListenToCitizensResponse> onResponse,
			Action<byte> onError = null,
			float timeOut = 3)
		{
			return NetworkManager.Get("citizens-get-and-listen-to-citizens", msg, onResponse, timeOut, onError);
		}
		
		public static GetResponseHandler Get_GiveCitizenGift(
			GiveCitizenGiftRequest msg,
			Action<GiveCitizenGiftResponse> onResponse,
			Action<byte> onError = null,
			float timeOut = 3)
		{
			return NetworkManager.Get("citizens-get-give-citizen-gift", msg, onResponse, timeOut, onError);
		}

		public static void SendStopListeningToCitizens(
			StopListeningToCitizensMessage msg)
		{
			NetworkManager.SendMessage("citizens-unregister-listener-for-citizens", msg);
			// The local active-citizen registrations for the same citizens are removed right after
			// the unregister message is sent, without waiting for any reply.
			CitizenController.SyncUnregisterActiveCitizens(
				msg.Citizens);
		}
		
		public static void Send_CheatKillAllCitizens()
		{
			// Both cheat messages send the literal 0 as their payload instead of a message object.
			NetworkManager.SendMessage("citizens-kill-all-citizens", 0);
		}
		
		public static void Send_CheatAddGenericCitizen()
		{
			NetworkManager.SendMessage("citizens-add-generic-citizen", 0);
		}

		public static void SendWildCitizenToClosestTown(
			SendWildCitizenToClosestTownMessage msg)
		{
			NetworkManager.SendMessage("citizens-send-wild-citizen-to-closest-town", msg);
		}

		public static void SendApplyCitizenAura(
			ApplyCitizenAuraMessage msg)
		{
			NetworkManager.SendMessage("citizen-apply-citizen-aura", msg);
		}

		public static void Send_AcquireQuest(
			AcquireCitizenQuestMessage msg)
		{
			NetworkManager.SendMessage("citizens-acquire-quest", msg);
		}

		[EventBus("citizens-update-citizen")]
		static void OnReceive_UpdateCitizens(
			UpdateCitizensChangedMessage msg)
		{
			// Only the Updates collection is forwarded, not the whole message.
			CitizenController.UpdateCitizens(
				msg.Updates);
		}
		
		
		[EventBus("citizens-create-overview-citizen-for-town")]
		static void OnReceive_CreateOverviewCitizenForTown(
			CreateOverviewCitizenForTownMessage msg)
		{
			CitizenController.CreateOverviewCitizenForTown(
				msg);
		}
		
		/// <summary>
		/// Bound to the overview-citizen removal name; the whole message is passed to
		/// CitizenController.RemoveCitizen.
		/// </summary>
		[EventBus("citizens-remove-overview-citizen")]
		static void OnReceive_RemoveCitizen(
			RemoveCitizenMessage msg)
		{
			CitizenController.RemoveCitizen(
				msg);
		}
	}
}
