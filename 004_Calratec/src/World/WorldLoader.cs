/*
 * Loads a world from a .cmx binary file under the content path and returns null when that file is
 * missing. The file starts with a string naming a .tmx map, and the rest of the stream is
 * deserialized into a World. Doodads without a matching template in the doodad database are
 * removed. The Tiled map named at the start is parsed last and attached to the world.
 */
using Calratec.Database.Doodad;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using System.IO;
using System.Xml;
using DorleZa.Shared.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.World;

public static class WorldLoader
{
    public static DorleZa.Shared.Models.World LoadWorld(string mapName)
    {
        var cmxPath = Path.Join(Globals.ContentPath, mapName + ".cmx");
        
        if (!File.Exists(cmxPath))
            return null;
        
        using var filestream = File.OpenRead(cmxPath);
        using var binaryReader = new BinaryReader(filestream);
            
        var reflection = Globals.Reflection;
        var graphicsDevice = Globals.GraphicsDevice;
        var contentManager = Globals.ContentManager;
        var deserializer = new CandideDeserializer(graphicsDevice, contentManager);

        // This string has to be read first. The deserializer then continues from the stream
        // position just after it.
        var mapFileName = binaryReader.ReadString();
        
        var mapPath = Path.Join(Globals.ContentPath, mapFileName + ".tmx");

        var mapDocument = new XmlDocument();
        mapDocument.Load(mapPath);
        
        var parser = new TiledMapParser(contentManager);

        var world = deserializer.Deserialize<DorleZa.Shared.Models.World>(reflection, binaryReader.BaseStream, false);
        // A doodad is read without its template, whose Guid its extra data keeps: it is linked to
        // that template of the doodad database, and left out when the database holds none.
        world.Doodads.RemoveAll(doodad => deserializer.GetExtraData(doodad) is not ValueTuple<string, string, Guid, string, string, string> data
                                          || !DoodadDatabaseManager.BaseDoodads.TryGetValue(data.Item3, out doodad.Base!));
        // The map is parsed only after the doodads have been filtered, and its result replaces
        // world.Map.
        world.Map = parser.ParseXml(mapDocument, graphicsDevice);
        
        return world;
    }
}
