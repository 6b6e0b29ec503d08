/*
 * Builds a TiledMap from a Tiled map XML document. Both parsers read the map and tile size from
 * the root element, then walk its children in document order and dispatch on element name,
 * collecting tile sets, layers and map properties; unknown elements are ignored. ParseXml renders
 * each tile layer as soon as it is read and uses the TiledMap constructor that pre-renders the
 * full texture, while ParseXMLDataOnly renders nothing and drops image layers.
 */
using DorleZa.Shared.Graphics;
using System.Collections.Generic;
using System.Xml;
using Xna = Microsoft.Xna.Framework;
using XnaC = Microsoft.Xna.Framework.Content;
using XnaG = Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// Creates a TiledMap from an XML element.
/// </summary>
public class TiledMapParser 
{
    /// <summary>
    /// Passed to inline tile sets, object groups and image layers so their assets load through one
    /// content manager.
    /// </summary>
    private readonly XnaC.ContentManager _content;

    public TiledMapParser(XnaC.ContentManager content)
    {
        _content = content;
    }

    /// <summary>
    /// Parses a map from an XML document and pre-renders its tile layers and full texture.
    /// </summary>
    public TiledMap ParseXml(XmlDocument doc, XnaG.GraphicsDevice graphics)
    {
        // Parse the XML data for the map
        var parent = doc.DocumentElement;
        // No defaults here: a missing attribute throws NullReferenceException on InnerText and a
        // non-integer value throws FormatException, aborting the parse.
        var mapWidth = int.Parse(parent.Attributes["width"].InnerText);
        var mapHeight = int.Parse(parent.Attributes["height"].InnerText);
        var tileWidth = int.Parse(parent.Attributes["tilewidth"].InnerText);
        var tileHeight = int.Parse(parent.Attributes["tileheight"].InnerText);

        var tileSets = new TileSetCollection();
        var layers = new List<TiledLayer>();
        var properties = new Dictionary<string, string>();

        foreach (XmlNode node in parent.ChildNodes)
        {
            if (node == null)
                continue;

            // Matching is case-sensitive; comment and whitespace nodes report names such as
            // "#comment" and fall through.
            switch (node.Name)
            {
                case "tileset":
                    {
                        // In Tiled, firstgid is the first global tile id belonging to this set; it
                        // is registered with the set below.
                        var firstId = int.Parse(node.Attributes["firstgid"].InnerText);

                        TileSet tileSet;
                        if (node.Attributes.GetNamedItem("source") != null)
                        {
                            var path = node.Attributes["source"].InnerText;
                            // Every "../" and ".tsx" is removed, so "../sets/forest.tsx" becomes
                            // the key "sets/forest".
                            path = path.Replace("../", "").Replace(".tsx", "");
                            tileSet = ExternalTileSetManager.GetTileSet(path);
                        }
                        else
                            tileSet = new TileSet(node, _content);

                        tileSets.Add(tileSet, firstId);
                    }
                    break;
                case "layer":
                    {
                        var layer = new TileLayer(node);
                        // Rendering happens here rather than after the loop, so a tileset element
                        // placed after this layer is not yet in tileSets; tiles use the map's tile
                        // size.
                        layer.Render(tileWidth, tileHeight, graphics, tileSets);
                        layers.Add(layer);
                    }
                    break;
                case "objectgroup":
                    {
                        var layer = new ObjectGroup(_content, node);
                        layers.Add(layer);
                    }
                    break;
                case "imagelayer":
                    {
                        var layer = new ImageLayer(node, _content);
                        layers.Add(layer);
                    }
                    break;
                case "properties":
                    {
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            // Each child needs name and value attributes; a repeated name makes
                            // Dictionary.Add throw ArgumentException.
                            properties.Add(child.Attributes["name"].InnerText, child.Attributes["value"].InnerText);
                        }
                    }
                    break;
            }
        }

        // This constructor splits layers into Layers and Overlayers, hides those named "ground" or
        // "structure", then draws the visible Layers into FullTexture.
        var result = new TiledMap(graphics, tileSets, layers, tileWidth, tileHeight, mapWidth, mapHeight, properties);

        return result;
    }

    /// <summary>
    /// Parses a map from an XML document without rendering any textures, image layers are skipped.
    /// </summary>
    public static TiledMap ParseXMLDataOnly(XmlDocument doc, XnaC.ContentManager content)
    {
        // Parse the XML data for the map
        var parent = doc.DocumentElement;
        var mapWidth = int.Parse(parent.Attributes["width"].InnerText);
        var mapHeight = int.Parse(parent.Attributes["height"].InnerText);
        var tileWidth = int.Parse(parent.Attributes["tilewidth"].InnerText);
        var tileHeight = int.Parse(parent.Attributes["tileheight"].InnerText);

        var tileSets = new TileSetCollection();
        var layers = new List<TiledLayer>();
        var properties = new Dictionary<string, string>();

        foreach (XmlNode node in parent.ChildNodes)
        {
            if (node == null)
                continue;

            switch (node.Name)
            {
                case "tileset":
                    {
                        var firstId = int.Parse(node.Attributes["firstgid"].InnerText);

                        TileSet tileSet;
                        if (node.Attributes.GetNamedItem("source") != null)
                        {
                            var path = node.Attributes["source"].InnerText;
                            path = path.Replace("../", "").Replace(".tsx", "");
                            tileSet = ExternalTileSetManager.GetTileSet(path);
                        }
                        else
                            tileSet = new TileSet(node, content);

                        tileSets.Add(tileSet, firstId);
                    }
                    break;
                case "layer":
                    {
                        // Render is not called, so the layer's Texture dictionary stays empty and
                        // its pixel size stays 0; GetTile still works from Tiles, but drawing
                        // throws KeyNotFoundException.
                        var layer = new TileLayer(node);
                        layers.Add(layer);
                    }
                    break;
                case "objectgroup":
                    {
                        var layer = new ObjectGroup(content, node);
                        layers.Add(layer);
                    }
                    break;
                // Image layers end up in neither Layers nor Overlayers.
                case "imagelayer":
                    break;
                case "properties":
                    {
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            properties.Add(child.Attributes["name"].InnerText, child.Attributes["value"].InnerText);
                        }
                    }
                    break;
            }
        }

        // This constructor leaves FullTexture null and does not hide "ground" or "structure"
        // layers; Dispose tolerates the null texture.
        var result = new TiledMap(tileSets, layers, tileWidth, tileHeight, mapWidth, mapHeight, properties);

        return result;
    }
}
