using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;
using MonoGame.Framework.Utilities;
using Xna = Microsoft.Xna.Framework;
using XnaG = Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A layer of tiles from a Tiled map.
/// </summary>
public class TileLayer : TiledLayer
{

    /// <summary>
    /// The width of the tile layer, in tiles, post-image generation.
    /// </summary>
    public readonly int Width;

    /// <summary>
    /// The height of the tile layer, in tiles, post-image generation.
    /// </summary>
    public readonly int Height;

    /// <summary>
    /// The width of the tile layer, in pixels, post-image generation.
    /// </summary>
    public int PixelWidth;

    /// <summary>
    /// The height of the tile layer, in pixels, post-image generation.
    /// </summary>
    public int PixelHeight;

    /// <summary>
    /// The textures with the rendered tiles.
    /// </summary>
    public readonly Dictionary<TileEffectEnum, XnaG.Texture2D> Texture = new();

    /// <summary>
    /// The tiles to draw, if one of the id's is set to 0, it isn't rendered.
    /// </summary>
    public readonly uint[] Tiles;

    /// <summary>
    /// Any animated tiles in the layer.
    /// </summary>
    public List<AnimatedTile> AnimatedTiles = null;

    public TileLayer(XmlNode node)
    {
        Name = node.Attributes["name"]?.InnerText ?? "";
        // A missing width or height falls back to 1.
        Width = Helpers.ParseHelper.ParseInt(node.Attributes["width"]?.InnerText, 1);
        Height = Helpers.ParseHelper.ParseInt(node.Attributes["height"]?.InnerText, 1);
        // Only the exact text "0" hides the layer.
        Visible = node.Attributes["visible"]?.Value != "0";
        Opacity = Helpers.ParseHelper.ParseFloat(node.Attributes["opacity"]?.InnerText, 1);
        Offset.X = Helpers.ParseHelper.ParseFloat(node.Attributes["offsetx"]?.InnerText, 0);
        Offset.Y = Helpers.ParseHelper.ParseFloat(node.Attributes["offsety"]?.InnerText, 0);

        // Get the data of the map's tiles.
        var data = node.SelectSingleNode("data");
        // A data element without an encoding attribute throws. An unknown encoding leaves every
        // tile at 0, which means empty.
        var dataEncoding = data.Attributes["encoding"].InnerText;
        var dataCompression = data.Attributes["compression"]?.InnerText ?? "none";

        Tiles = new uint[Width * Height];
        switch (dataEncoding)
        {
            case "csv":        // Comma-separated list of id's, found with Tiled's CSV layer format
                {
                    var tile = 0;
                    // This splits the data element text. More entries than Width times Height
                    // overflow the array, and values that do not parse throw.
                    var dataTiles = data.InnerText.Split(',');
                    for (var i = 0; i < dataTiles.Length; ++i)
                    {
                        var gid = dataTiles[i];
                        Tiles[tile++] = uint.Parse(gid);
                    }
                }
                break;
            case "base64":     // Single base64 encoded tile id array
                {
                    // Compression other than gzip or zlib is treated as raw bytes.
                    var real = System.Convert.FromBase64String(data.InnerText);

                    // Compressed arrays are either gzip or zlib
                    if (dataCompression == "gzip")
                    {
                        using var ms = new MemoryStream(real);
                        using var gz = new GZipStream(ms, System.IO.Compression.CompressionMode.Decompress);
                        using var inflated = new MemoryStream();
                        gz.CopyTo(inflated);
                        real = inflated.ToArray();
                    }
                    else if (dataCompression == "zlib")
                    {
                        using var ms = new MemoryStream(real);
                        using var gz = new ZLibStream(ms, System.IO.Compression.CompressionMode.Decompress);
                        using var inflated = new MemoryStream();
                        gz.CopyTo(inflated);
                        real = inflated.ToArray();
                    }

                    // The uints are then packed into 4 bytes each, combine them.
                    for (var i = 0; i < real.Length / 4; ++i)
                    {
                        Tiles[i] = System.BitConverter.ToUInt32(real, i * 4);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Gets a tile at a specific position.
    /// </summary>
    public override int GetTile(Xna.Vector2 position, int tileWidth, int tileHeight)
    {
        // The layer offset is removed so the position lines up with the tile grid. Positions
        // outside the grid throw or read the wrong row.
        position -= this.Offset;
        // The mask removes the top three flip flag bits, leaving only the global tile id.
        return (int)Tiles[(int)(position.X / tileWidth) + (int)(position.Y / tileHeight) * Width] & 0x1FFFFFFF;
    }

    /// <summary>
    /// Renders all the tiles in the layer, pre-render so they don't need to be re-drawn afterwards.
    /// </summary>
    /// <param name="tileWidth">The width of a single tile, in pixels.</param>
    /// <param name="tileHeight">The height of a single tile, in pixels.</param>
    public void Render(int tileWidth, int tileHeight, XnaG.GraphicsDevice graphicsDevice, TileSetCollection tileSets)
    {
        PixelWidth = Width * tileWidth;
        PixelHeight = Height * tileHeight;

        // One render target is made per effect, so Texture holds an entry for every registered
        // effect. Calling Render twice throws on the duplicate key.
        foreach (var effect in TileEffectEnum.Types)
        {
            var texture = new XnaG.RenderTarget2D(graphicsDevice, PixelWidth, PixelHeight);
            graphicsDevice.SetRenderTarget(texture);
            // Clearing to transparent stops leftover target memory from showing through empty
            // tiles.
            graphicsDevice.Clear(Color.Transparent);

            if (effect == TileEffectEnum.Texture)
                AnimatedTiles = tileSets.Render(graphicsDevice, effect, Tiles, Width, Height);
            else
                tileSets.Render(graphicsDevice, effect, Tiles, Width, Height);

            graphicsDevice.SetRenderTarget(null);
            Texture.Add(effect, texture);
        }
    }

    /// <summary>
    /// Draws the tiled layer to the screen.
    /// </summary>
    /// <param name="batch">The SpriteBatch to render the layer with.</param>
    /// <param name="tileSets">The TileSetCollection for animations.</param>
    public override void Draw(XnaG.SpriteBatch batch, TileSetCollection tileSets)
    {
        if (!Visible)
            return;

        // Opacity is applied as alpha on white, so the pre-rendered colours are kept.
        var color = new Color(Color.White, Opacity);
        batch.Draw(Texture[TileEffectEnum.Texture], Offset, color);

        // draw animated tiles
        tileSets.DrawAnimated(batch, AnimatedTiles, Tiles, Width, Height, Offset);
    }

    /// <summary>
    /// Draws the tiled layer to the screen.
    /// </summary>
    /// <param name="batch">The SpriteBatch to render the layer with.</param>
    /// <param name="offset">The position offset to draw the layer at.</param>
    /// <param name="tileSets">The TileSetCollection for animations.</param>
    public override void Draw(XnaG.SpriteBatch batch, Xna.Vector2 offset, TileSetCollection tileSets)
    {
        if (!Visible)
            return;

        var color = new Color(Color.White, Opacity);
        batch.Draw(Texture[TileEffectEnum.Texture], Offset + offset, color);

        // draw animated tiles
        tileSets.DrawAnimated(batch, AnimatedTiles, Tiles, Width, Height, Offset + offset);
    }

    /// <summary>
    /// Draws the tile layer to the screen.
    /// </summary>
    /// <param name="batch">The CustomSpriteBatch to render the layer with.</param>
    /// <param name="tileSets">The TileSetCollection for animations.</param>
    public override void Draw(CustomSpriteBatch batch, TileSetCollection tileSets)
    {
        if (!Visible)
            return;

        var color = new Color(Color.White, Opacity);

        batch.Color = color;
        batch.Draw(Texture[TileEffectEnum.Texture], Offset, color);

        // draw animated tiles
        tileSets.DrawAnimated(batch, AnimatedTiles, Tiles, Width, Height, Offset);
    }

    /// <summary>
    /// Draws the tile layer to the screen.
    /// </summary>
    /// <param name="batch">The CustomSpriteBatch to render the layer with.</param>
    /// <param name="tileSets">The TileSetCollection for animations.</param>
    /// <param name="tileEffect">What type of effect to use for shaders.</param>
    public override void Draw(CustomSpriteBatch batch, TileSetCollection tileSets, TileEffectEnum tileEffect)
    {
        if (!Visible)
            return;

        var color = new Color(Color.White, Opacity);

        batch.Color = color;
        // Throws KeyNotFoundException if Render has not run, because Texture is then empty.
        batch.Draw(Texture[tileEffect], Offset, color);
    
        // Animations are drawn only for the plain texture, so normal and metallic passes show the
        // first animation frame baked in.
        if (tileEffect == TileEffectEnum.Texture) //Only bother with animated tiles if we're drawing the regular texture.
            tileSets.DrawAnimated(batch, AnimatedTiles, Tiles, Width, Height, Offset);
    }
}
