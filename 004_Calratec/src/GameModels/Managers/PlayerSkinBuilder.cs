/*
 * Collects skin slices for a player, grouped by SpacTag, and turns them into a SpacSkins set.
 * Callers add slices through the Add overloads, each pairing a slice with either a flat color or
 * palette swaps. They may then drop whole tags with HideSkins and call SetSkins, which rebuilds
 * the target from whatever the builder holds at that moment; Clear empties it between builds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Helpers;
using static DorleZa.Shared.Content;

namespace Calratec.GameModels.Managers;

public class PlayerSkinBuilder
{
    /// <summary>
    /// Slices per SpacTag in the order they were added; SetSkins sorts each list by layer only when
    /// it builds.
    /// </summary>
    private readonly Dictionary<int, List<AppliedPlayerSkinSlice>> _slices = [];

    public void Clear()
    {
        _slices.Clear();
    }

    public void Add(IEnumerable<PlayerSkinSlice> slices, Vector3 color)
    {
        foreach (var slice in slices)
        {
            AppliedPlayerSkinSlice appliedSlice = new()
            {
                BaseSlice = slice,
                Color = color
            };

            Add(appliedSlice);
        }
    }

    public void Add(IEnumerable<PlayerSkinSlice> slices, string paletteId, byte paletteIndex)
    {
        foreach (var slice in slices)
        {
            AppliedPlayerSkinSlice appliedSlice = new()
            {
                BaseSlice = slice,
                Palettes = [(paletteId, paletteIndex)]
            };

            Add(appliedSlice);
        }
    }

    /// <summary>
    /// Every slice in the batch gets the same palettes array instance, not a copy of it.
    /// </summary>
    public void Add(IEnumerable<PlayerSkinSlice> slices, (string paletteId, int paletteIndex)[] palettes)
    {
        foreach (var slice in slices)
        {
            AppliedPlayerSkinSlice appliedSlice = new()
            {
                BaseSlice = slice,
                Palettes = palettes
            };

            Add(appliedSlice);
        }
    }

    /// <summary>
    /// Creates the tag's list on first use, so a later slice with the same tag joins the existing
    /// group.
    /// </summary>
    public void Add(AppliedPlayerSkinSlice slice)
    {
        if (_slices.TryGetValue(slice.BaseSlice.SpacTag, out List<AppliedPlayerSkinSlice>? spacTagSlices))
        {
            spacTagSlices.Add(slice);
        }
        else
        {
            _slices[slice.BaseSlice.SpacTag] = [slice];
        }
    }

    public void SetSkins(SpacSkins skins)
    {
        // Existing entries are dropped first, so any tag the builder no longer holds, including
        // one removed by HideSkins, ends up with no skins.
        skins.Skins.Clear();

        // Iterate through all different spac tags
        foreach (var (spacTag, slices) in _slices)
        {
            // OrderBy is stable, so slices on the same layer keep their insertion order.
            skins.Skins[spacTag] = [.. slices
                .OrderBy(slice => slice.BaseSlice.Layer)
                .Select(slice =>
                {
                    // No palette, return simple skin
                    if (slice.Palettes == null)
                    {
                        return new SpacSkin()
                        {
                            Color = slice.Color.ToVector4(1),
                            SpriteSheets = slice.BaseSlice.SpriteSheet,
                            HideBase = slice.BaseSlice.HideBase,
                            DepthOffset = slice.BaseSlice.DepthOffset
                        };
                    }

                    // Slice has palettes, return SpacSkin that uses them
                    Dictionary<string, SpriteSheet> textures = [];

                    foreach (var (name, spriteSheet) in slice.BaseSlice.SpriteSheet)
                    {
                        // Each sheet is loaded again from SpriteSheetPath plus its name with the
                        // slice's palettes swapped in; sprite size comes from the original sheet,
                        // while the default normal and metal maps are used.
                        var paletteTexture = GetTextureWithPaletteSwap(Globals.GraphicsDevice, slice.BaseSlice.SpriteSheetPath + name, slice.Palettes, PlayerSkinManager.PalettesMap, true);

                        textures[name] = new(paletteTexture, DefaultNormalMap, DefaultMetalMap, spriteSheet.SpriteWidth, spriteSheet.SpriteHeight);
                    }

                    // The color stays at one in every channel because the colors come from the
                    // swapped palette texture.
                    return new SpacSkin()
                    {
                        Color = Vector4.One,
                        SpriteSheets = textures,
                        HideBase = slice.BaseSlice.HideBase,
                        DepthOffset = slice.BaseSlice.DepthOffset
                    };
                })
            ];
        }
    }

    /// <summary>
    /// Removes every slice of the given tags, ignoring tags with no slices; it only shows in a
    /// SetSkins call made afterwards.
    /// </summary>
    public void HideSkins(int[] displayDataSpacTagsToHide)
    {
        // Remove anything with a SpacTag that needs hidden
        foreach (var spacToHide in displayDataSpacTagsToHide)
        {
            _slices.Remove(spacToHide);
        }
    }
}
