/*
 * Reads a packed list of particle emitters: an entry count, then for each entry two strings, a
 * byte length and that many bytes. Each byte block is parsed by ParticleEmitterReader from its own
 * memory stream. CdbReader also calls ReadStatic directly for asset names that match.
 */
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.IO;

namespace DorleZa.Shared.Readers;

public class CdbParticleEmittersReader : ContentTypeReader<List<ParticleEmitterStorageModel>>
{
    protected override List<ParticleEmitterStorageModel> Read(ContentReader input, List<ParticleEmitterStorageModel> existingInstance)
    {
        return ReadStatic(input, existingInstance);
    }

    public static List<ParticleEmitterStorageModel> ReadStatic(ContentReader input, List<ParticleEmitterStorageModel> existingInstance)
    {
        GraphicsDevice graphicsDevice = input.GetGraphicsDevice();
        ContentManager contentManager = input.ContentManager;
        List<ParticleEmitterStorageModel> result = new List<ParticleEmitterStorageModel>();
        int entryCount = input.ReadInt32();
        for (int i = 0; i < entryCount; i++)
        {
            string key = input.ReadString();
            string name = input.ReadString();
            int count = input.ReadInt32();
            byte[] buffer = input.ReadBytes(count);
            MemoryStream stream = new MemoryStream(buffer);
            ParticleEmitterStorageModel particleEmitterStorageModel = ParticleEmitterReader.ReaderParticleEmitterFromFile(stream, graphicsDevice, contentManager, CandideReflection.Instance);
            // A failed parse drops the entry, so the list can be shorter than entryCount; its
            // bytes were already read, so the next entry still starts at the right place.
            if (particleEmitterStorageModel == null)
            {
                continue;
            }
            // The second string of the entry replaces any Name the parsed model carried.
            particleEmitterStorageModel.Name = name;
            result.Add(particleEmitterStorageModel);
        }
        return result;
    }
}
