/*
 * Receives global player aura grants from the server and passes only the aura id on to
 * GlobalPlayerAurasManager. The class sends nothing.
 */
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer.Network;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.Entities.Serialization;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Entities.Carrier;
using ObteRa.MessageModels.Entities.Movable;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;
using static Calratec.GameModels.Models.Constructions.ConstructionSite;
using Calratec.GameModels.Managers;
using ObteRa.MessageModels.Gods;

namespace Calratec.GameModels.Services;


public static class GlobalPlayerAurasService
{
	#region EventBus

	/// <summary>
	/// This method is private and nothing in this class calls it, so the EventBus registration is
	/// its only entry point. Only msg.AuraId is used.
	/// </summary>
	[EventBus("gods-add-global-player-aura", blocking: true)]
	private static void OnReceive_AddGlobalPlayerAura(AddGlobalPlayerAuraMessage msg)
	{
		GlobalPlayerAurasManager.AddGlobalPlayerAura(msg.AuraId);
	}

	#endregion EventBus!
}
