/*
 * Turns a stored XML string into a TiledMap by loading it into an XmlDocument and parsing that
 * with TiledMapParser.
 */
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;

namespace DorleZa.Shared.Readers;

public class TmxReader : ContentTypeReader<TiledMap>
{
    protected override TiledMap Read(ContentReader input, TiledMap existingInstance)
    {
        GraphicsDevice graphicsDevice = input.GetGraphicsDevice();
        ContentManager contentManager = input.ContentManager;
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(input.ReadString());
        TiledMapParser tiledMapParser = new TiledMapParser(contentManager);
        // The parser gets the graphics device here and the content manager through its
        // constructor.
        TiledMap result = tiledMapParser.ParseXml(xmlDocument, graphicsDevice);
        return result;
    }
}
