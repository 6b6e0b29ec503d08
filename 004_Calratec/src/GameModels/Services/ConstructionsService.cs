/*
 * Sends a cheat request to create a construction at a world position, with an optional town id
 * that stays null when omitted.
 */
using System;
using Calratec.Multiplayer.Network;
using ObteRa.MessageModels.Constructions;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Services
{
	public static class ConstructionsService
	{
		public static void SendCreateConstructionCheat(
			string id,
			Vector2 position,
			Guid? townId = null)
		{
			NetworkManager.SendMessage("create-construction-cheat", 
				new CreateConstructionCheatMessage
				{
					WorldPosition = position,
					ConstructionId = id,
					TownId = townId
				});
		}
	}
}
