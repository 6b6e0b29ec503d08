/*
 * Defines an exception type that adds no fields or behaviour and only passes a message string to
 * Exception.
 */
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.TradeRoutes;
using ObteRa.MessageModels;
using ObteRa.SimulationModels;
using System;
using Calratec.GameModels.Models.Citizens;

namespace Calratec.Exceptions;

public class EntityGameStateException: Exception
{
	/// <summary>
	/// Whatever the name of the parameter, its value becomes the exception message.
	/// </summary>
	public EntityGameStateException(string empty) : base(empty)
	{
	}
}
