/*
 * Loads a packed content database and picks the result by asset name. Particle-emitter and spac
 * assets go to their own readers. Every other asset becomes a DoodadDatabase that is cached per
 * asset name in a static dictionary.
 */
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.IO;

namespace DorleZa.Shared.Readers;

public class CdbReader : ContentTypeReader
{
    public static readonly Dictionary<string, DoodadDatabase> Databases = new Dictionary<string, DoodadDatabase>();

    /// <summary>
    /// The target type is object, so one reader can return a DoodadDatabase or either kind of list.
    /// </summary>
    public CdbReader()
        : base(typeof(object))
    {
    }

    protected override object Read(ContentReader input, object existingInstance)
    {
        // The name checks run before the cache lookup, so particle-emitter and spac lists are
        // never cached and are read anew on each load.
        if (input.AssetName.Contains("particle_emitters", System.StringComparison.OrdinalIgnoreCase))
        {
            return CdbParticleEmittersReader.ReadStatic(input, null);
        }
        if (input.AssetName.Contains("spacs", System.StringComparison.OrdinalIgnoreCase))
        {
            return CdbSpacReader.ReadStatic(input, null);
        }
        // A cached database is returned without reading this asset's stream, so each asset name is
        // built only once while the dictionary holds it.
        if (Databases.TryGetValue(input.AssetName, out var database))
        {
            return database;
        }
        GraphicsDevice graphicsDevice = input.GetGraphicsDevice();
        ContentManager contentManager = input.ContentManager;
        database = new DoodadDatabase();
        int entryCount = input.ReadInt32();
        for (int i = 0; i < entryCount; i++)
        {
            string key = input.ReadString();
            string name = input.ReadString();
            int count = input.ReadInt32();
            byte[] buffer = input.ReadBytes(count);
            MemoryStream stream = new MemoryStream(buffer);
            BaseDoodad baseDoodad = DoodadReader.ReadDoodadFile(stream, graphicsDevice, contentManager, CandideReflection.Instance);
            // A doodad whose mesh has no UVs has that mesh disposed and replaced by a 16 by 16
            // stand plane.
            if (baseDoodad.Mesh.Uvs == null || baseDoodad.Mesh.Uvs.Count == 0)
            {
                baseDoodad.Mesh.Dispose();
                baseDoodad.Mesh = new IndexedStandPlane(graphicsDevice, 16f, 16f, 1f, 1f);
            }
            database.AddDoodad(baseDoodad, 2);
        }
        Databases.Add(input.AssetName, database);
        return database;
    }
}
