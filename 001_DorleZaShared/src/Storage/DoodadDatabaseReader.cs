/*
 * Loads a doodad database: a UTF-8 text index whose first line is a version header and whose other
 * lines each pair a doodad GUID with the path of a .cdx file, relative to the index's directory.
 * ReadDatabase opens the file and hands it to ReadDoodadDatabase, which deserializes each listed
 * file through DoodadReader and marks it saved. ReadDatabase then strips entity components that
 * came back null. A missing file or a wrong header yields null.
 */
using DorleZa.Shared.EntityComponentStuff;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.IO;
using System.Text;

namespace DorleZa.Shared.Storage
{
    public class DoodadDatabaseReader : StreamReader
    {
        private readonly GraphicsDevice _graphics;
        private readonly ContentManager _content;
        private readonly string _path;

        public DoodadDatabaseReader(string path, GraphicsDevice graphics, ContentManager content, Stream stream) : base(stream, Encoding.UTF8)
        {
            _graphics = graphics;
            _content = content;
            _path = path;
        }

        public static DoodadDatabase ReadDatabase(string path, GraphicsDevice graphics, ContentManager content, CandideReflection reflection)
        {
            if (!File.Exists(path))
                return null;

            using var reader = new DoodadDatabaseReader(path, graphics, content, File.OpenRead(path));
            var db = reader.ReadDoodadDatabase(reflection);
            if (db == null)
                return null;
            
            foreach (var doodad in db.GuidMap.Values)
            {
                foreach (var (key, component) in doodad.EntityComponents)
                {
                    // check that entity component exists
                    if (component != null)
                        continue;

                    // Only entries whose value is null are dropped, and the warning is printed
                    // only while EntityComponentTypeHandler.WarnAboutMissingComponents is set.
                    doodad.EntityComponents.Remove(key);
                    if(EntityComponentTypeHandler.WarnAboutMissingComponents)
                        WarningHelper.Warning($"EntityComponent {key} removed from {doodad.Name} ({doodad.Guid})");
                }
            }

            return db;
        }

        private DoodadDatabase ReadDoodadDatabase(CandideReflection reflection)
        {
            string line;

            line = ReadLine();
            // DoodadDatabaseWriter writes "cdb" followed by its major and minor versions, 1 and 0,
            // so this exact match accepts only files from that writer version.
            if (!"cdb10".Equals(line))
                return null;

            string parentPath = Path.GetDirectoryName(_path);
            var db = new DoodadDatabase();
            
            while ((line = ReadLine()) != null)
            {
                // Each line is expected as DoodadDatabaseWriter writes it: a 36-character GUID
                // string, one space, then the path without the .cdx extension, so index 37 skips
                // the space.
                string guid = line[..36];
                string path = line[37..];

                var doodad = DoodadReader.ReadDoodadFile($"{parentPath}/{path}.cdx", _graphics, _content, reflection);
                if (doodad == null)
                {
                    WarningHelper.Warning("Could not load a doodad file when loading DoodadDatabase!");
                    continue;
                }

                if (_graphics != null)
                {
                    // Without a GraphicsDevice meshes stay as deserialized. With one, a doodad
                    // that has no UVs gets a generated IndexedStandPlane sized from its sprite
                    // width and height and its frame counts.
                    if (doodad.Mesh.Uvs == null || doodad.Mesh.Uvs.Count == 0)
                    {
                        // Remove all buffers to avoid memory leak
                        doodad.Mesh.Dispose();

                        doodad.Mesh = new IndexedStandPlane(_graphics, doodad.SpriteWidth, doodad.SpriteHeight, doodad.HorizontalFrames, doodad.VerticalFrames);
                    }
                }

                // A mismatch is only reported, and the doodad is still added under the GUID it
                // loaded with.
                if (doodad.Guid != Guid.Parse(guid))
                    WarningHelper.Warning($"Mismatched Guid on BaseDoodad when reading DoodadDatabase! Expected {guid}, but loaded {doodad.Guid}");
                
                // Recording the loaded name and path lets DoodadDatabaseWriter spot a later rename
                // and delete the old file.
                doodad.Saved = true;
                doodad.SavedName = doodad.Name;
                doodad.SavedPath = doodad.Path;
                
                db.AddDoodad(doodad);
            }

            return db;
        }
    }
}
