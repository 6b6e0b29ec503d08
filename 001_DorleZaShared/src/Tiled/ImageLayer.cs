/*
 * Holds one image per tile effect for a layer and draws the one asked for, tinted white with the
 * layer's opacity. The images come either from a map XML node, which falls back to the default
 * texture when nothing loads, or from three textures given directly. The SpriteBatch overloads
 * always draw the plain texture, while the CustomSpriteBatch overload can draw the normal or
 * metallic variant.
 */
using DorleZa.Shared.Graphics;
using System.Xml;
using Xna = Microsoft.Xna.Framework;
using XnaC = Microsoft.Xna.Framework.Content;
using XnaG = Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A layer showing one image, with its normal and metallic variants where they exist.
/// </summary>
public class ImageLayer : TiledLayer
{
    public readonly Dictionary<TileEffectEnum, TiledImage> Images;

    public ImageLayer(XmlNode node, XnaC.ContentManager content)
    {
        // Attributes are read from the same node before its image child is loaded.
        ReadLayerAttributes(node);
        Images = TiledImage.LoadImages(node.SelectSingleNode("image"), content);
        // Only an empty result gets the fallback. It goes under the Texture key so that Image can
        // find it.
        if (Images.Count == 0)
            Images.Add(TileEffectEnum.Texture, new TiledImage(Content.DefaultTexture));
    }

    public ImageLayer(string name, XnaG.Texture2D texture, XnaG.Texture2D normals, XnaG.Texture2D metallic)
    {
        Name = name;
        Images = new Dictionary<TileEffectEnum, TiledImage>
        {
            [TileEffectEnum.Texture] = new(texture),
            [TileEffectEnum.Normals] = new(normals),
            [TileEffectEnum.Metallic] = new(metallic),
        };
    }

    /// <summary>
    /// Throws KeyNotFoundException when there is no Texture entry.
    /// </summary>
    public TiledImage Image => Images[TileEffectEnum.Texture];

    public override void Draw(XnaG.SpriteBatch batch, TileSetCollection tileSets)
    {
        // Draws at the layer's own Offset with no extra shift.
        Draw(batch, Xna.Vector2.Zero, tileSets);
    }

    public override void Draw(XnaG.SpriteBatch batch, Xna.Vector2 offset, TileSetCollection tileSets)
    {
        if (!Visible)
            return;
        // The offset argument is added to Offset. Opacity becomes the alpha of a white tint, so an
        // opacity of 0.5 draws the image at half strength.
        batch.Draw(Image.Texture, Offset + offset, new Xna.Color(Xna.Color.White, Opacity));
    }

    public override void Draw(CustomSpriteBatch batch, TileSetCollection tileSets)
    {
        Draw(batch, tileSets, TileEffectEnum.Texture);
    }

    /// <summary>
    /// Draws the variant for the effect; a missing variant draws nothing.
    /// </summary>
    public override void Draw(CustomSpriteBatch batch, TileSetCollection tileSets, TileEffectEnum tileEffect)
    {
        if (!Visible || !Images.TryGetValue(tileEffect, out var image))
            return;
        // Unlike the SpriteBatch overload, this draws at Offset alone, with no added offset.
        batch.Draw(image.Texture, Offset, new Xna.Color(Xna.Color.White, Opacity));
    }
}
