namespace Shared.Models.Player;

/// <summary>
/// How a player character looks, as chosen on character creation: skin part and palette indices,
/// and the chosen class.
/// </summary>
public class PlayerAppearanceData
{
    public byte Hair;
    public byte HairColor;
    public byte Eyes;
    public byte EyeColor;
    public byte BodyType;
    public byte BodyColor;
    public byte Class;
}
