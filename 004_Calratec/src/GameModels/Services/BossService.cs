/*
 * Sends boss cheat requests over the network and handles incoming boss messages bound by EventBus
 * names, passing each payload on to BossController. Most handlers forward directly. The discovery
 * handler first picks a local reaction: a global chat line when the spot was found through an
 * object, or an intro cinematic and music stinger when the local player found it. It then updates
 * the location in every case.
 */
using Calratec.GameModels.Controllers;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using ObteRa.EventBus;
using ObteRa.MessageModels.Bosses;
using ObteRa.Models;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Text;

namespace Calratec.GameModels.Services
{
	public static class BossService
	{
		/// <summary>
		/// One-way send through SendMessage with no response callback, so the caller gets no
		/// confirmation.
		/// </summary>
		public static void Send_SpawnBossCheat(
			string bossId,
			Vector3 playerPosition)
		{
			NetworkManager.SendMessage("boss-spawn-cheat", new BossSpawnCheatMessage
			{
				BossId = bossId,
				Position = playerPosition
			});
		}

		[EventBus("boss-spawn-location")]
		public static void OnReceive_BossSpawnLocation(
			BossLocationMessage msg)
		{
			BossController.UpdateBossLocation(
				msg.Location);
		}

		[EventBus("discover-boss-spawn-location")]
		public static void OnReceive_BossDiscoverSpawnLocation(
			DiscoverBossLocationMessage msg)
		{
			// The object branch is checked first, so an object discovery never plays the intro,
			// even when DiscoveringPlayer matches the local player.
			if (msg.DiscoveredThroughObject)
			{
				var boss = BossDataBase.GetBossOrNull(msg.Location.BossId);
				// The chat line is posted only when BossDataBase knows the BossId and the boss has
				// a non-null discovery message; otherwise nothing is posted.
				if (boss != null && boss.BossDiscoverChatMessage is { } chatMessage)
				{
					ChatLogManager.SendLocalChatMessage(
						chatMessage, ChatMessageType.Global);
				}
			}
			else if (msg.DiscoveringPlayer == GameState.LocalPlayerId)
			{
				var boss = BossDataBase.GetBossOrNull(msg.Location.BossId);
				if (boss != null)
				{
					// Animate
					CinematicHandler.PlayDungeonIntro(
						boss.LocationName.GetTranslation());

					// Music
					SoundPlayer.PlayEventOneShot(
						"event:/music/stingers/guardian_of_minerva_nest_discovered_2");
				}
			}
			// Runs after either branch and also when neither applies, so discoveries by other
			// players still update the location.
			BossController.UpdateBossLocation(
				msg.Location);
		}

		[EventBus("boss-fight-update")]
		public static void OnReceive_BossFightUpdate(
			BossFightMessage msg)
		{
			BossController.UpdateBossFight(
				msg.FightModel);
		}

		[EventBus("remove-boss-fight")]
		public static void OnReceive_RemoveBossFight(
			RemoveBossFightMessage msg)
		{
			BossController.RemoveBossFight(
				msg.BossFightId, msg.Despawned, msg.Defeated);
		}

		[EventBus("boss-update")]
		public static void OnReceive_BossUpdate(
			BossUpdateMessage msg)
		{
			BossController.UpdateBoss(
				msg);
		}

		[EventBus("boss-music")]
		public static void OnReceive_BossMusicUpdate(
			BossMusicUpdateMessage msg)
		{
			BossController.UpdateMusicBoss(
				msg);
		}

		[EventBus("boss-world-lock")]
		public static void OnReceive_BossWorldLock(
			BossWorldLockMessage msg)
		{
			// World-lock messages go to the same UpdateBoss name as boss-update, but with a
			// BossWorldLockMessage argument.
			BossController.UpdateBoss(
				msg);
		}
	}
}
