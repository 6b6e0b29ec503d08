/*
 * Keeps analytics dimensions in step with the client's game state for one session.
 * StartAnalyticsSession resets the session timer, opens the handler's session and registers
 * SetAnalyticsDimensions as its dimension callback. EndAnalyticsSession clears the dimensions,
 * unhooks the callback, logs the time played and closes the session. Callers may first store a
 * world position with SetAnalyticEventPos. The next time the callback runs, that position is used
 * once for the biome dimension and then dropped.
 */
using ObteRa.Models.Worlds;
using ObteRa.ServerServices;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Services;
using Microsoft.Xna.Framework;
using Shared.Analytics;
using System;

namespace Calratec.GameModels.Managers;

public static class ClientAnalyticsManager
{
	/// <summary>
	/// Pending position for the next biome dimension, or null. The callback consumes it, and it is
	/// also cleared when a position from another world is reported.
	/// </summary>
	private static Vector2? _analyticEventPostion;

	public static void StartAnalyticsSession(GetFullGameStateResponse model)
	{
		AnalyticsHandler analyticsHandler = PlayerGameState.Analytics;
		PlayerGameState.TimePlayedInSession = 0.0;
		analyticsHandler.StartSession(
		ConnectService.State.Character.AnalyticsFirsts,
		ConnectService.State.Character.AnalyticsAggregates);
		// The handler calls this callback itself. It stays registered until EndAnalyticsSession
		// sets it back to null.
		analyticsHandler.SetDimensions = SetAnalyticsDimensions;

		analyticsHandler.Disabled = false;
	}

	public static void EndAnalyticsSession()
	{
		AnalyticsHandler analyticsHandler = PlayerGameState.Analytics;
		Shared.Analytics.AnalyticsManager.ClearDimensions();
		analyticsHandler.SetDimensions = null;
		// The session time is divided by 3600 before logging, so 5400 is logged as 1.5.
		analyticsHandler.Log("time_played", PlayerGameState.TimePlayedInSession / 3600.0, AnalyticsHandler.LogType.MetricTypeDMGameplay);
		analyticsHandler.EndSession();
	}

	private static void SetAnalyticsDimensions()
	{
		// With no pending position, dimension 1 is not touched and keeps whatever value it had
		// before.
		if (_analyticEventPostion.HasValue)
		{
			Vector2 analyticPos = _analyticEventPostion.Value;
			// The position is cleared before the lookup, so it feeds exactly one callback even
			// when the tile lookup fails.
			_analyticEventPostion = null;

			Point? tilePos = ClientWorldTileHelper.GetWorldTilePos(GameState.WorldTiles, analyticPos);

			if (tilePos.HasValue)
			{
				Point actualTilePos = tilePos.GetValueOrDefault();
				// The biome id is read at the tile's X and Y indices. When no tile is found,
				// dimension 1 is set to null instead.
				Shared.Analytics.AnalyticsManager.SetDimension1(AnalyticsHandler.GetBiomeKey(GameState.BiomeIds[actualTilePos.X, actualTilePos.Y]));
			}
			else
			{
				Shared.Analytics.AnalyticsManager.SetDimension1(null);
			}
		}

		int players = GameState.PlayerCharacters.Count;
		// Counts from 0 to 15 each get their own label, so 3 characters give "3players".
		switch (players)
		{
			case 0:
				Shared.Analytics.AnalyticsManager.SetDimension2("0players");
				break;
			case 1:
				Shared.Analytics.AnalyticsManager.SetDimension2("1players");
				break;
			case 2:
				Shared.Analytics.AnalyticsManager.SetDimension2("2players");
				break;
			case 3:
				Shared.Analytics.AnalyticsManager.SetDimension2("3players");
				break;
			case 4:
				Shared.Analytics.AnalyticsManager.SetDimension2("4players");
				break;
			case 5:
				Shared.Analytics.AnalyticsManager.SetDimension2("5players");
				break;
			case 6:
				Shared.Analytics.AnalyticsManager.SetDimension2("6players");
				break;
			case 7:
				Shared.Analytics.AnalyticsManager.SetDimension2("7players");
				break;
			case 8:
				Shared.Analytics.AnalyticsManager.SetDimension2("8players");
				break;
			case 9:
				Shared.Analytics.AnalyticsManager.SetDimension2("9players");
				break;
			case 10:
				Shared.Analytics.AnalyticsManager.SetDimension2("10players");
				break;
			case 11:
				Shared.Analytics.AnalyticsManager.SetDimension2("11players");
				break;
			case 12:
				Shared.Analytics.AnalyticsManager.SetDimension2("12players");
				break;
			case 13:
				Shared.Analytics.AnalyticsManager.SetDimension2("13players");
				break;
			case 14:
				Shared.Analytics.AnalyticsManager.SetDimension2("14players");
				break;
			case 15:
				Shared.Analytics.AnalyticsManager.SetDimension2("15players");
				break;
			default:
				// Every count of 16 or more shares this one bucket.
				Shared.Analytics.AnalyticsManager.SetDimension2("16+players");
				break;
		}

		var rewards = GameState.UnlockedRewards;

		// Tiers are checked from highest to lowest, so a player holding tiers 2 and 4 is reported
		// as "tier4". Having none of them gives "tier0".
		if (rewards.Contains("reward:minerva:tier:4"))
		{
			Shared.Analytics.AnalyticsManager.SetDimension3("tier4");
		}
		else if (rewards.Contains("reward:minerva:tier:3"))
		{
			Shared.Analytics.AnalyticsManager.SetDimension3("tier3");
		}
		else if (rewards.Contains("reward:minerva:tier:2"))
		{
			Shared.Analytics.AnalyticsManager.SetDimension3("tier2");
		}
		else if (rewards.Contains("reward:minerva:tier:1"))
		{
			Shared.Analytics.AnalyticsManager.SetDimension3("tier1");
		}
		else
		{
			Shared.Analytics.AnalyticsManager.SetDimension3("tier0");
		}
	}

	public static void SetAnalyticEventPos(Vector2 worldPosition, Guid? worldId = null)
	{
		// A null worldId counts as the outside world. Any other world clears the pending position,
		// so no stale biome is reported.
		if (worldId.HasValue && worldId.Value != GameState.OutsideWorldId)
		{
			_analyticEventPostion = null;
			return;
		}

		_analyticEventPostion = worldPosition;
	}

	public static void ClearAnalyticEventPos()
	{
		_analyticEventPostion = null;
	}
}
