namespace Calratec.Data;

/// <summary>
/// One skin part of a character's look: the skin tag (body slot), the part's name within it, and
/// the palettes (palette id, palette row) it is drawn with. A null palette means the part is drawn
/// tinted by the display data's colour instead.
/// </summary>
public struct CharacterDisplayFragment
{
    public int SkinTag;
    public string SkinName;
    public (string PaletteId, int PaletteRow)[] Palette;

    public CharacterDisplayFragment(int skinTag, string skinName)
    {
        SkinTag = skinTag;
        SkinName = skinName;
        Palette = null;
    }

    public CharacterDisplayFragment(int skinTag, string skinName, (string PaletteId, int PaletteRow)[] palette)
    {
        SkinTag = skinTag;
        SkinName = skinName;
        Palette = palette;
    }

    public CharacterDisplayFragment(int skinTag, string skinName, string paletteId, int paletteRow)
        : this(skinTag, skinName, [(paletteId, paletteRow)])
    {
    }

    public CharacterDisplayFragment(int skinTag, string skinName, string paletteId1, int paletteRow1, string paletteId2, int paletteRow2)
        : this(skinTag, skinName, [(paletteId1, paletteRow1), (paletteId2, paletteRow2)])
    {
    }
}
