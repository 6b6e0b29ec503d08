/*
 * Reports every exception as not handled: HandleException never reads its argument and returns
 * false.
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
using Calratec.Entities;
using Calratec.GameModels.Models.Citizens;
using ObteRa.ServerServices;
using Shared.Entity;

namespace Calratec.Exceptions;

public static class ExceptionHandler
{
	/// <summary>
	/// Gives false for any input, including null, because the parameter is ignored.
	/// </summary>
	public static bool HandleException(Exception e)
	{
		return false;
	}
}
