/*
 * Builds a World from an asset that holds map XML followed by serialized world data; the parsed
 * XML becomes the world's Map.
 */
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;

namespace DorleZa.Shared.Readers;

public class CmxReader : ContentTypeReader<World>
{
    protected override World Read(ContentReader input, World existingInstance)
    {
        // The reflection data comes from the content manager's services, so it has to be
        // registered there before this asset loads.
        CandideReflection reflection = (CandideReflection)input.ContentManager.ServiceProvider.GetService(typeof(CandideReflection));
        GraphicsDevice graphicsDevice = input.GetGraphicsDevice();
        ContentManager contentManager = input.ContentManager;
        CandideDeserializer deserializer = new CandideDeserializer(graphicsDevice, contentManager);
        // The XML string comes first in the stream, so it must be read before the deserializer
        // takes over the base stream.
        string data = input.ReadString();
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(data);
        TiledMapParser tiledMapParser = new TiledMapParser(contentManager);
        World world = deserializer.Deserialize<World>(reflection, input.BaseStream, leaveOpen: true);
        world.Map = tiledMapParser.ParseXml(xmlDocument, graphicsDevice);
        return world;
    }
}
