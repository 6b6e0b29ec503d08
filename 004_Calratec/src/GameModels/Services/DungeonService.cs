/*
 * Sends dungeon cheat, discovery and entry requests as one-way messages and applies incoming
 * dungeon messages through DungeonController. Entering a door sends the location, the room and the
 * integer exit direction together. The active-dungeon handler works in order: it adds the world
 * when one is included, sets the active dungeon, then plays the discovery stinger on a first
 * entry.
 */
using System;
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels.Dungeons;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Services
{
	public static class DungeonService
	{
		public static void Send_SpawnDungeonCheat(
			string challengeDungeonId,
			Vector3 playerPosition)
		{
			NetworkManager.SendMessage("spawn-dungeon-cheat",
				new SpawnDungeonCheatMessage
				{
					Position = playerPosition,
					ChallengeDungeonId = challengeDungeonId
				});
		}
		
		public static void Send_DiscoverDungeonLocation(
			Guid locationId)
		{
			NetworkManager.SendMessage("discover-dungeon",
				new DiscoverDungeonMessage
				{
					LocationId = locationId
				});
		}
		
		public static void Send_TryEnterDungeon(
			Guid locationId)
		{
			NetworkManager.SendMessage("try-enter-dungeon", 
				new TryEnterDungeonMessage
				{
					LocationId = locationId
				});
		}
		
		public static void Send_TryEnterDoor(
			Guid locationId,
			Guid roomId,
			int nextExitDirection)
		{
			NetworkManager.SendMessage("try-enter-room", 
				new TryEnterDungeonRoomMessage
				{
					LocationId = locationId,
					RoomId = roomId,
					NextExitDirection = nextExitDirection
				});
		}

		[EventBus("update-dungeon-location")]
		public static void OnReceive_UpdateDungeonLocation(
			DungeonLocationMessage msg)
		{
			DungeonController.UpdateDungeonLocation(
				msg.Location);
		}

		[EventBus("discover-dungeon-location")]
		public static void OnReceive_DiscoverDungeonLocation(
			DiscoverDungeonLocationMessage msg)
		{
			// Unlike boss discovery, no local-player check happens here; DungeonController
			// receives the discovering player's id instead.
			DungeonController.DiscoverDungeonLocation(
				msg.Location, msg.DiscoveringPlayerId);
		}

		[EventBus("update-active-dungeon")]
		public static void OnReceive_UpdateActiveDungeon(
			ActiveDungeonMessage msg)
		{
			// Add dungeon world
			if (msg.WorldModel != null)
			{
				// WorldModel is optional. When present, it is added before SetActiveDungeon so it
				// exists by the time the active dungeon changes.
				WorldController.AddWorld(msg.WorldModel);
			}

			// Update client with the changes made
			DungeonController.SetActiveDungeon(
				msg.ActiveDungeon);

			// Music
			if (msg.FirstTimeEntering)
			{
				SoundPlayer.PlayEventOneShot(
					"event:/music/stingers/dungeon_discovered");
			}
		}
	}
}
