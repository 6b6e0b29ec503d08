using DorleZa.Shared.Graphics;
using Xna = Microsoft.Xna.Framework;
using XnaG = Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A layer of a Tiled map: tiles, objects or an image. Layers that show nothing (object groups)
/// keep the default drawing, which draws nothing.
/// </summary>
public abstract class TiledLayer
{
    public string Name = "";
    public bool Visible = true;
    public float Opacity = 1f;
    /// <summary>
    /// The layer's offset in pixels, from the map's "offsetx" and "offsety".
    /// </summary>
    public Xna.Vector2 Offset;

    /// <summary>
    /// The global tile id at a pixel position, 0 when the layer holds no tiles.
    /// </summary>
    public virtual int GetTile(Xna.Vector2 position, int tileWidth, int tileHeight) => 0;

    public virtual void Draw(XnaG.SpriteBatch batch, TileSetCollection tileSets)
    {
    }

    public virtual void Draw(XnaG.SpriteBatch batch, Xna.Vector2 offset, TileSetCollection tileSets)
    {
    }

    public virtual void Draw(CustomSpriteBatch batch, TileSetCollection tileSets)
    {
    }

    public virtual void Draw(CustomSpriteBatch batch, TileSetCollection tileSets, TileEffectEnum tileEffect)
    {
    }

    /// <summary>
    /// Reads the attributes that every kind of layer has.
    /// </summary>
    protected void ReadLayerAttributes(System.Xml.XmlNode node)
    {
        Name = node.Attributes?["name"]?.InnerText ?? "";
        Visible = node.Attributes?["visible"]?.Value != "0";
        Opacity = Helpers.ParseHelper.ParseFloat(node.Attributes?["opacity"]?.InnerText, 1);
        Offset.X = Helpers.ParseHelper.ParseFloat(node.Attributes?["offsetx"]?.InnerText, 0);
        Offset.Y = Helpers.ParseHelper.ParseFloat(node.Attributes?["offsety"]?.InnerText, 0);
    }
}
