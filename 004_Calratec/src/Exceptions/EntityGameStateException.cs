using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Bounties;
using Calratec.GameModels.Models.Citizens.WildCitizens;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Entities.EntityStats;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.TradeRoutes;
using ObteRa.MessageModels;
using ObteRa.Models.Entities;
using ObteRa.Models.PlatformInterop;
using ObteRa.Models.Resources;
using ObteRa.SimulationModels;
using System;
using Candide.jalvino.Helpers;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Entities;
using Calratec.GameModels.Models.Entities.Npc;
using Calratec.GameModels.Models.Event;

namespace Calratec.Exceptions;

/// <summary>
/// Exception type for errors in entity game state; only passes the message to Exception.
/// </summary>
public class EntityGameStateException: Exception
{
	public EntityGameStateException(string empty) : base(empty)
	{
	}
}
