/*
 * Caches palette-swapped copies of sprite sheets, keyed by texture name and palette row.
 * palettePath is not part of the key, so the first sheet built for a name and row is returned for
 * any later path.
 */
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Entities;

public static class SpriteSheetPaletteCache
{
    private static readonly Dictionary<(string spritesheetName, int paletteRow), SpriteSheet> _paletteVersions = new Dictionary<(string spritesheetName, int paletteRow), SpriteSheet>();

    public static SpriteSheet Get(SpriteSheet originalSheet, string palettePath, int paletteRow)
    {
        string? texName = originalSheet.Texture.Name;
        // A texture with no name cannot be keyed, so the original sheet is returned unchanged.
        if (texName == null)
        {
            return originalSheet;
        }
        if (_paletteVersions.TryGetValue((texName, paletteRow), out SpriteSheet? result))
        {
            return result;
        }

        var actualSheet = new SpriteSheet(
            DorleZa.Shared.Content.GetTextureWithPaletteSwap(Globals.GraphicsDevice, texName, palettePath, paletteRow),
            originalSheet.NormalMap, originalSheet.MetalMap, originalSheet.SpriteWidth, originalSheet.SpriteHeight
        );
        _paletteVersions[(texName, paletteRow)] = actualSheet;
        return actualSheet;
    }
}
