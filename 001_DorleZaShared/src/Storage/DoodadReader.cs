/*
 * Reads one serialized BaseDoodad through CandideDeserializer, either from a file path or from an
 * already open stream. Both static overloads create a fresh deserializer per call and need no
 * reader instance.
 */
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using System.Text;

namespace DorleZa.Shared.Storage
{
    public class DoodadReader : ExtendedBinaryReader
    {
        public DoodadReader(GraphicsDevice graphics, ContentManager content, Stream input) : base(graphics, content, input, Encoding.UTF8) { }

        public static BaseDoodad ReadDoodadFile(string path, GraphicsDevice graphics, ContentManager content, CandideReflection reflection)
        {
            // A missing file gives null rather than an exception; DoodadDatabaseReader warns about
            // it and skips that entry.
            if (!File.Exists(path))
                return null;

            var stream = File.OpenRead(path);
            var reader = new CandideDeserializer(graphics, content);
            return reader.Deserialize<BaseDoodad>(reflection, stream);
        }
        
        public static BaseDoodad ReadDoodadFile(Stream stream, GraphicsDevice graphics, ContentManager content, CandideReflection reflection)
        {
            var reader = new CandideDeserializer(graphics, content);
            var doodad = reader.Deserialize<BaseDoodad>(reflection, stream);
            return doodad;
        }
    }
}
