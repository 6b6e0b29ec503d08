using System.Xml;
using Microsoft.Xna.Framework.Content;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// Loads the tile sets that maps keep in separate files, once each, so maps sharing a set share
/// its textures.
/// </summary>
public static class ExternalTileSetManager
{
    private static ContentManager? _content;
    private static readonly Dictionary<string, TileSet> TileSets = new();

    public static void Initialize(ContentManager content)
    {
        _content = content;
        TileSets.Clear();
    }

    /// <summary>
    /// The tile set at a content path such as "tilesets/ground"; the content manager reads the file
    /// as an XmlDocument.
    /// </summary>
    public static TileSet GetTileSet(string path)
    {
        lock (TileSets)
        {
            if (TileSets.TryGetValue(path, out var tileSet))
                return tileSet;

            if (_content == null)
                throw new InvalidOperationException("ExternalTileSetManager.Initialize must run before a map with external tile sets is loaded.");

            var doc = _content.Load<XmlDocument>(path);
            tileSet = new TileSet(doc.DocumentElement!, _content);
            TileSets.Add(path, tileSet);
            return tileSet;
        }
    }
}
