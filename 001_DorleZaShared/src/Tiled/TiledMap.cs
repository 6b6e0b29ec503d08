using DorleZa.Shared.Graphics;
using System.Collections.Generic;
using Xna = Microsoft.Xna.Framework;
using XnaG = Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A pre-rendered Tiled map, contains the textures, tile atlas, and layers.
/// </summary>
public sealed class TiledMap : System.IDisposable
{
    /// <summary>
    /// The full texture, pre-rendered with all the tiles and non-image layers.
    /// Alpha, color, offset, and visible layer properties are preserved, but extra layer functionality is not.
    /// </summary>
    public readonly XnaG.RenderTarget2D FullTexture;

    /// <summary>
    /// The width of the tiles in the map, in pixels.
    /// </summary>
    public readonly int TileWidth;

    /// <summary>
    /// The height of the tiles in the map, in pixels.
    /// </summary>
    public readonly int TileHeight;

    /// <summary>
    /// The number of horizontal tiles in the map.
    /// </summary>
    public readonly int HorizontalTiles;

    /// <summary>
    /// The number of vertical tiles in the map.
    /// </summary>
    public readonly int VerticalTiles;

    /// <summary>
    /// The width of the map, in pixels.
    /// </summary>
    public readonly int PixelWidth;

    /// <summary>
    /// The height of the map, in pixels.
    /// </summary>
    public readonly int PixelHeight;

    /// <summary>
    /// The tile sets used in the map.
    /// </summary>
    public readonly TileSetCollection TileSets;

    /// <summary>
    /// The list of layers in the map, when the layer name doesn't start with "overlay".
    /// If the layer is an image, tile, or group layer, it contains normal components as well.
    /// </summary>
    public readonly List<TiledLayer> Layers = new();

    /// <summary>
    /// The list of layers in the map, when the layer name starts with "overlay".
    /// </summary>
    public readonly List<TiledLayer> Overlayers = new();

    /// <summary>
    /// The map properties found in the file, if any.
    /// </summary>
    public readonly Dictionary<string, string> Properties;

    /// <summary>
    /// Builds a Map, with pre-rendered textures of the tiles/collision/visible layers.
    /// </summary>
    /// <param name="graphics">The graphics device to draw the map with.</param>
    /// <param name="tileSets">The collection of atlases for the textures.</param>
    /// <param name="layers">The tile layers in the map.</param>
    /// <param name="tileWidth">The width of a single tile, in pixels.</param>
    /// <param name="tileHeight">The height of a single tile, in pixels.</param>
    /// <param name="width">The width of the map, in tiles.</param>
    /// <param name="height">The height of the map, in tiles.</param>
    /// <param name="properties">The map's properties.</param>
    public TiledMap(XnaG.GraphicsDevice graphics, TileSetCollection tileSets,
        List<TiledLayer> layers, int tileWidth, int tileHeight,
        int width, int height, Dictionary<string, string> properties)
    {
        // The tile sets, layer list and property dictionary are stored as given, not copied, so
        // later changes by the caller show through this map.
        TileSets = tileSets;
        TileWidth = tileWidth;
        TileHeight = tileHeight;
        HorizontalTiles = width;
        VerticalTiles = height;
        Properties = properties;

        // Pixel size is tiles times tile size, for example 40 tiles of 16 pixels give 640; there
        // is no overflow check.
        PixelWidth = TileWidth * width;
        PixelHeight = TileHeight * height;

        foreach (var layer in layers)
        {
            // The "overlay" prefix is matched ignoring case, so "Overlay_fx" also becomes an
            // overlay; every layer lands in exactly one of the two lists.
            if (layer.Name.StartsWith("overlay", System.StringComparison.OrdinalIgnoreCase))
                Overlayers.Add(layer);
            else
                Layers.Add(layer);

            // Automatically hide ground and structure layers
            if (layer.Name == "ground" || layer.Name == "structure")
                layer.Visible = false;
        }

        // Only the entries in Layers are drawn into this texture; overlay layers are never part of
        // it.
        FullTexture = new XnaG.RenderTarget2D(graphics, PixelWidth, PixelHeight);
        // The pre-render must run after the layers are sorted and hidden above, or hidden ground
        // and structure layers would be baked into the texture.
        graphics.SetRenderTarget(FullTexture);
        Draw(graphics);
        // Setting the target back to null returns drawing to the back buffer; leaving it set would
        // send later frames into this texture.
        graphics.SetRenderTarget(null);
    }

    /// <summary>
    /// Builds a Map, with pre-rendered textures of the tiles/collision/visible layers.
    /// </summary>
    /// <param name="tileSets">The collection of atlases for the textures.</param>
    /// <param name="layers">The tile layers in the map.</param>
    /// <param name="tileWidth">The width of a single tile, in pixels.</param>
    /// <param name="tileHeight">The height of a single tile, in pixels.</param>
    /// <param name="width">The width of the map, in tiles.</param>
    /// <param name="height">The height of the map, in tiles.</param>
    /// <param name="properties">The map's properties.</param>
    public TiledMap(TileSetCollection tileSets,
        List<TiledLayer> layers, int tileWidth, int tileHeight,
        int width, int height, Dictionary<string, string> properties)
    {
        // Data-only maps have no full texture, so callers must allow FullTexture to be null.
        FullTexture = null;
        TileSets = tileSets;
        TileWidth = tileWidth;
        TileHeight = tileHeight;
        HorizontalTiles = width;
        VerticalTiles = height;
        Properties = properties;

        PixelWidth = TileWidth * width;
        PixelHeight = TileHeight * height;

        // This constructor never hides ground or structure layers, so they stay visible unlike in
        // the graphics constructor.
        foreach (var layer in layers)
        {
            if (layer.Name.StartsWith("overlay", System.StringComparison.OrdinalIgnoreCase))
                Overlayers.Add(layer);
            else
                Layers.Add(layer);
        }
    }

    /// <summary>
    /// Makes an empty 16 by 16 pixel tiled map with a render target of the given pixel size and no
    /// layers.
    /// </summary>
    public TiledMap(XnaG.GraphicsDevice graphics, int width, int height)
    {
        TileSets = new TileSetCollection();
        TileWidth = 16;
        TileHeight = 16;
        // Integer division drops partial tiles, so 100 pixels give 6 tiles while PixelWidth stays
        // 100.
        HorizontalTiles = width / TileWidth;
        VerticalTiles = height / TileHeight;
        PixelWidth = width;
        PixelHeight = height;
        Properties = new System.Collections.Generic.Dictionary<string, string>();
        FullTexture = new XnaG.RenderTarget2D(graphics, PixelWidth, PixelHeight);
    }

    #region Disposable
    private bool _disposed;

    /// <summary>
    /// Disposes a TiledMap textures from memory and destroys the class.
    /// </summary>
    public void Dispose()
    {
        // Guards against a second call so the texture is disposed at most once.
        if (_disposed)
            return;

        // Only FullTexture is released here; layer textures are not disposed by this method.
        FullTexture?.Dispose();
        _disposed = true;
    }
    #endregion

    /// <summary>
    /// Gets a layer of the map, by name.
    /// </summary>
    /// <param name="name">The layer name to find.</param>
    /// <returns>The layer with a matching name, or null if it doesn't exist.</returns>
    public TiledLayer GetLayer(string name)
    {
        // Only Layers are searched, so overlay layers are never returned; the name match is exact
        // and case-sensitive, and the first match wins.
        foreach (var layer in Layers)
        {
            if (layer.Name == name)
                return layer;
        }
        return null;
    }

    /// <summary>
    /// Updates each tile layer's animations.
    /// This function should be called every ~8 frames, and the xna.GameTime This.IsFixedTimeStep should be set to false.
    /// </summary>
    /// <param name="time">The GameTime of the game, used to update animations.</param>
    public void Update(Xna.GameTime time)
    {
        // Animation state lives in the shared tile set collection, so every layer using those tile
        // sets advances together.
        TileSets.UpdateAnimations(time);
    }

    /// <summary>
    /// Draws the map at 0,0, used when pre-rendering the full map texture.
    /// </summary>
    /// <param name="graphics">The graphics device to render the map.</param>
    public void Draw(XnaG.GraphicsDevice graphics)
    {
        // Draw our visible layers
        var batch = new XnaG.SpriteBatch(graphics);
        // A new SpriteBatch is made for each call and is not disposed here. Point sampling keeps
        // tile edges sharp, and non-premultiplied blending matches straight alpha textures.
        batch.Begin(XnaG.SpriteSortMode.Deferred, XnaG.BlendState.NonPremultiplied, XnaG.SamplerState.PointWrap, null, null);
        foreach (var layer in Layers)
        {
            if (!layer.Visible)
                continue;

            layer.Draw(batch, TileSets);
        }
        batch.End();
    }

    /// <summary>
    /// Draws the visible layers to the screen.
    /// </summary>
    /// <param name="batch">The CustomSpriteBatch to render the layers with.</param>
    /// <param name="tileEffect">The type of effect to use when drawing the tiles.</param>
    public void Draw(CustomSpriteBatch batch, TileEffectEnum tileEffect)
    {
        foreach (var layer in Layers)
        {
            if (!layer.Visible)
                continue;

            layer.Draw(batch, TileSets, tileEffect);
        }
    }

    /// <summary>
    /// Draws visible layers under the top layer to the screen.
    /// </summary>
    /// <param name="batch">The CustomSpriteBatch to render the layers with.</param>
    /// <param name="tileEffect">The type of effect to use when drawing the tiles.</param>
    public void DrawBottom(CustomSpriteBatch batch, TileEffectEnum tileEffect)
    {
        foreach (var layer in Layers)
        {
            if (!layer.Visible)
                continue;

            // Skips only a layer named exactly "top", while DrawTop takes any name starting with
            // "top", so a layer like "top2" is drawn by both.
            if (layer.Name == "top")
                continue;

            layer.Draw(batch, TileSets, tileEffect);
        }
    }

    /// <summary>
    /// Draws only the top layer to the screen.
    /// </summary>
    /// <param name="batch">The CustomSpriteBatch to render the layers with.</param>
    public void DrawTop(CustomSpriteBatch batch)
    {
        foreach (var layer in Layers)
        {
            if (!layer.Visible)
                continue;

            // This prefix test is ordinal and case-sensitive, and it always draws the plain
            // texture effect.
            if (!layer.Name.StartsWith("top"))
                continue;

            // Calls the overload without an effect, so the top layer always uses its plain
            // texture.
            layer.Draw(batch, TileSets);
        }
    }
}
