using System.Text.Json.Serialization;

namespace Shared.Models.Player;

/// <summary>
/// A struct, so copies are independent and a changed flag must be written back to where it is
/// stored.
/// </summary>
public struct CharacterFlag
{
    public float Value1;
    public float Value2;
    
    /// <summary>
    /// Static flags are protected from deletion.
    /// They may be added and removed on demand of the modder, but are not allowed to be deleted by the game.
    /// </summary>
    public bool IsStatic; 
}
