/*
 * Serializes one BaseDoodad with compact strings into memory, then truncates and overwrites the
 * target file with those bytes only if the output is nonempty; the copy runs before the object
 * Serialize returns is disposed.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using System.IO;

namespace DorleZa.Shared.Storage
{
    public class DoodadWriter
    {
        public static void WriteToFile(CandideReflection reflection, BaseDoodad doodad, string path)
        {
            using var stream = new MemoryStream(512);
            var writer = new CandideSerializer() {Properties = {CompactStrings = true}};
            using (writer.Serialize<BaseDoodad>(reflection, stream, doodad, true))
            {
                if (stream.Length <= 0)
                    return;

                using var fileStream = FileHelper.OpenWriteTruncate(path);
                stream.Position = 0;
                stream.CopyTo(fileStream);
            }
        }
    }
}
