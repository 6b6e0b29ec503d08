namespace Shared.Models.Player;

/// <summary>
/// Normal is the zero value, so an unset difficulty reads as Normal.
/// </summary>
public enum Difficulty
{
    Normal,
    /// <summary>
    /// If the player dies the character across all other save files will get deleted.
    /// </summary>
    Softcore,
}
