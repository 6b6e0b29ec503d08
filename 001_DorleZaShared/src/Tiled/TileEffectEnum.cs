/*
 * Defines tile effects, each keyed by a file-name suffix, and loads one image per effect for a
 * path. Each constructor appends its instance to Types, so the three static instances register in
 * declaration order.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace DorleZa.Shared.Tiled;

public class TileEffectEnum
{
    public readonly string Suffix;

    public TileEffectEnum(string suffix)
    {
        Suffix = suffix;
        Types.Add(this);
    }

    public const string NormalSuffix = "_n";
    public const string MetalSuffix = "_m";

    public static Dictionary<TileEffectEnum, TiledImage> LoadTiledImages(ContentManager content, string path)
    {
        var dict = new Dictionary<TileEffectEnum, TiledImage>();
        foreach (var effect in Types)
        {
            // The empty suffix goes through a separate loader; for path "map" the other effects
            // load "map_n" and "map_m".
            var texture = effect.Suffix == System.String.Empty ? Shared.Content.Texture(path) : Shared.Content.Load<Texture2D>(path + effect.Suffix);
            if (texture != null)
                dict.Add(effect, new TiledImage(texture));
        }
        return dict;
    }

    /// <summary>
    /// Must stay above the instances: static fields initialize in text order, so Types.Add would
    /// otherwise run on null.
    /// </summary>
    public static readonly List<TileEffectEnum> Types = new();
    public static readonly TileEffectEnum Texture = new(System.String.Empty);
    public static readonly TileEffectEnum Normals = new(NormalSuffix);
    public static readonly TileEffectEnum Metallic = new(MetalSuffix);
}
