using System.Xml;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// One texture of a tile set or image layer.
/// </summary>
public class TiledImage
{
    public readonly Texture2D Texture;

    public TiledImage(Texture2D texture)
    {
        Texture = texture;
    }

    public int Width => Texture.Width;
    public int Height => Texture.Height;

    /// <summary>
    /// Loads the image an "image" node names, with its effect variants. The source path becomes a
    /// content key the way map files name their tile sets: every "../" and the extension removed.
    /// A missing node gives no images.
    /// </summary>
    public static Dictionary<TileEffectEnum, TiledImage> LoadImages(XmlNode? imageNode, ContentManager content)
    {
        if (imageNode?.Attributes?["source"] is not { } source)
            return new Dictionary<TileEffectEnum, TiledImage>();

        var path = source.InnerText.Replace("../", "");
        path = path[..^Path.GetExtension(path).Length];
        return TileEffectEnum.LoadTiledImages(content, path);
    }
}
