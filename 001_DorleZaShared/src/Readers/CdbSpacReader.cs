/*
 * Reads a packed list of spac entries in the same layout as the particle-emitter list: a count,
 * then for each entry two strings, a byte length and a byte block, which SpacReader parses.
 */
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.IO;

namespace DorleZa.Shared.Readers;

public class CdbSpacReader : ContentTypeReader<List<SpacData>>
{
    protected override List<SpacData> Read(ContentReader input, List<SpacData> existingInstance)
    {
        return ReadStatic(input, existingInstance);
    }

    /// <summary>
    /// CdbReader also calls this directly for asset names containing "spacs".
    /// </summary>
    public static List<SpacData> ReadStatic(ContentReader input, List<SpacData> existingInstance)
    {
        GraphicsDevice graphicsDevice = input.GetGraphicsDevice();
        ContentManager contentManager = input.ContentManager;
        List<SpacData> result = new List<SpacData>();
        int entryCount = input.ReadInt32();
        for (int i = 0; i < entryCount; i++)
        {
            string key = input.ReadString();
            string name = input.ReadString();
            int count = input.ReadInt32();
            byte[] buffer = input.ReadBytes(count);
            MemoryStream stream = new MemoryStream(buffer);
            SpacData spacData = SpacReader.ReadSpacFromFile(stream, graphicsDevice, contentManager, CandideReflection.Instance);
            // Entries that fail to parse are skipped after their bytes are read, so the result may
            // hold fewer items. Entries that parse take the second string as their Name.
            if (spacData == null)
            {
                continue;
            }
            spacData.Name = name;
            result.Add(spacData);
        }
        return result;
    }
}
