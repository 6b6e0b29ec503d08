namespace Calratec.Entities.Animations;

/// <summary>
/// The sprite tags of a character spac that the player drawing treats on their own. Sprites with
/// the default tag are never skinned.
/// </summary>
public static class SpacSpriteTag
{
    public const int Default = 0;
    public const int Head = 1;
    public const int Body = 2;
    public const int Hair = 6;
    public const int Outline = 7;
    public const int Accessory = 9;
}
