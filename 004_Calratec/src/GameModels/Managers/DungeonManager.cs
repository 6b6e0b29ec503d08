/*
 * Checks boss fight locks before asking the server to move the player into a dungeon or dungeon
 * room. The player sees a warning and nothing is sent when the target room holds a locked boss
 * fight.
 */
using ObteRa.Models.Worlds;
using Calratec.CandideUI;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using Shared.Text;
using System;
using Calratec.CalratecUI;

namespace Calratec.GameModels.Managers;

public class DungeonManager
{
	public static void TryEnterDungeon(Guid dungeonLocationId, Guid nextRoomId, int nextExitDirection)
	{
		// This door overload checks the next room, while the other overload checks the location id
		// itself.
		if (!CanEnterDungeonRoom(nextRoomId))
			return;

		DungeonService.Send_TryEnterDoor(dungeonLocationId, nextRoomId, nextExitDirection);
	}

	public static void TryEnterDungeon(Guid locationId)
	{
		if (!CanEnterDungeonRoom(locationId))
			return;

		DungeonService.Send_TryEnterDungeon(locationId);
	}

	private static bool CanEnterDungeonRoom(Guid roomId)
	{
		// Only the first fight in this world is checked. An unlocked fight or no fight allows
		// entry.
		foreach (var kvp in GameState.ActiveBossFights)
		{
			if (kvp.Value.WorldId == roomId)
			{
				if (kvp.Value.WorldLocked)
				{
					PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_BossArenaEntryError"));
					return false;
				}

				break;
			}
		}

		return true;
	}
}
