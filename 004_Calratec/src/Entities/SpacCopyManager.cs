/*
 * Caches Spac objects in two static dictionaries: skins built by a caller-supplied factory and
 * keyed by cache id, and recoloured versions keyed by id, palette path and palette row. Palette
 * row 0 returns the uncoloured Spac and is never stored. Both palette methods share one
 * dictionary.
 */
using DorleZa.Shared.Models.SpritesAnimationCollections;

namespace Calratec.Entities;

public static class SpacCopyManager
{
    private static readonly Dictionary<string, Spac> Skins = new Dictionary<string, Spac>();
    private static readonly Dictionary<(string cacheId, string palettePath, int paletteRow), Spac> PaletteVersions = new Dictionary<(string cacheId, string palettePath, int paletteRow), Spac>();
    
    public static Spac GetCachedSkin(string cacheId, Func<Spac> createSpacSkin)
    {
        if (Skins.TryGetValue(cacheId, out var result))
        {
            return result;
        }

        // The factory runs only on a cache miss, and its result is reused for every later call
        // with this id.
        var spac = createSpacSkin();
        Skins[cacheId] = spac;
        return spac;
    }
    
    public static Spac GetPaletteVersion(string spacId, string palettePath, int paletteRow = 0)
    {
        if (PaletteVersions.TryGetValue((spacId, palettePath, paletteRow), out var result))
        {
            return result;
        }

        Spac polychromedSpac = Database.SpacDataBase.GetSpacOrCrash(spacId);
        if (paletteRow == 0)
        {
            return polychromedSpac;
        }

        var actualSpac = polychromedSpac.GetVersionWithPalette(palettePath, paletteRow);
        PaletteVersions[(spacId, palettePath, paletteRow)] = actualSpac;
        return actualSpac;
    }

    public static Spac GetSkinnedPaletteVersion(string cacheId, Func<Spac> createSpacSkin, string palettePath, int paletteRow = 0)
    {
        if (PaletteVersions.TryGetValue((cacheId, palettePath, paletteRow), out var result))
        {
            return result;
        }

        // The skin is fetched through GetCachedSkin, building it if needed, before any
        // recolouring, so a palette version shares the skin cache.
        Spac skin = GetCachedSkin(cacheId, createSpacSkin);
        if (paletteRow == 0)
        {
            return skin;
        }

        var actualSpac = skin.GetVersionWithPalette(palettePath, paletteRow);
        PaletteVersions[(cacheId, palettePath, paletteRow)] = actualSpac;
        return actualSpac;
    }
}
