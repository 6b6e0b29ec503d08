/*
 * Forwards player-flag queries to the shared flags helper, each time passing the local player's
 * character. GameState.LocalPlayer and its character must therefore be set before any method here
 * is called.
 */
namespace Calratec.GameModels.Helpers;

public static class LocalPlayerFlags {
  public static bool HasFlag(string id) {
    return Shared.Helpers.PlayerFlagsHelper.HasFlag( GameState.LocalPlayer.Character.Character, id );
  }

  public static float GetFlagValue1( string id, float defaultValue = 0f ) {
    return Shared.Helpers.PlayerFlagsHelper.GetFlagValue1( GameState.LocalPlayer.Character.Character, id, defaultValue );
  }

  /// <summary>
  /// Unlike GetFlagValue1, this method needs an explicit default value.
  /// </summary>
  public static float GetFlagValue2( string id, float defaultValue ) {
    return Shared.Helpers.PlayerFlagsHelper.GetFlagValue2( GameState.LocalPlayer.Character.Character, id, defaultValue );
  }
  
  public static (float, float) GetFlagValues( string id, float defaultValue1, float defaultValue2 ) {
    return Shared.Helpers.PlayerFlagsHelper.GetFlagValues( GameState.LocalPlayer.Character.Character, id, defaultValue1, defaultValue2 );
  }
}
