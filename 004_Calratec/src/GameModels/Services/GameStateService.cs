/*
 * Shares the game config and the debug flag between players. Outgoing values go to the server, and
 * incoming ones either overwrite GameState or switch off analytics locally.
 */
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.Game;
using Shared.Analytics;
using PlayerGameState = Calratec.GameModels.PlayerGameState;
using Shared.Entity;

namespace Calratec.GameModels.Services;

public static class GameStateService
{
	public static void Send_UpdateGameConfig(GameConfig config)
	{
		NetworkManager.SendMessage("update-gameconfig", config);
	}

	[EventBus("update-gameconfig", true)]
	public static void OnReceive_UpdateGameConfig(GameConfig config)
	{
		GameState.Config = config;
	}
	public static void Send_DebugActivated(bool activated)
	{
		// Applies the debug effects locally before broadcasting, so the sender is affected without
		// waiting for an echo.
		OnReceive_DebugActivated(activated);
		NetworkManager.SendMessage("debug-activated", activated);
	}


	// When someone receives that a fellow friend has had debug activated, we need to make sure that analytics is no longer sent!!!
	[EventBus("debug-activated", true)]
	public static void OnReceive_DebugActivated(bool activated)
    {
		AnalyticsManager.DisableErrorReporting = true;
		PlayerGameState.Analytics.Disabled = true;
		
		// Analytics are already switched off before these checks, so a missing character only
		// skips the marking step.
		if (GameState.LocalPlayer.Character is null)
			return;
		
		if (GameState.LocalPlayer.Character.Character is null)
			return;

		GameState.LocalPlayer.Character.Character.HadDebugActivated = true;
    }
}
