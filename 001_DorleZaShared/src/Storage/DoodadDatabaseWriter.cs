/*
 * Saves a doodad database as the text index that DoodadDatabaseReader reads, and writes or deletes
 * the per-doodad .cdx files next to it. The static WriteToFile builds the whole index in a
 * MemoryStream through the private instance method. That method lowercases names, deletes files
 * left behind by renames, writes changed doodads (or all of them, with WriteAllDoodads) through
 * DoodadWriter, and deletes the files of removed doodads. Only after that is the index file
 * overwritten and every doodad marked saved.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using System;
using System.IO;
using System.Text;

namespace DorleZa.Shared.Storage
{
    public class DoodadDatabaseWriter : StreamWriter
    {
        public static readonly int VersionMajor = 1;
        public static readonly int VersionMinor = 0;

        public static readonly char[] Start = "cdb".ToCharArray();
        public readonly DoodadDatabase Db;
        private readonly string _path;

        public bool WriteAllDoodads;
        
        private DoodadDatabaseWriter(DoodadDatabase db, string path, Stream stream) : base(stream, Encoding.UTF8)
        {
            Db = db;
            _path = path;
        }

        public static void WriteToFile(CandideReflection reflection, DoodadDatabase db, string path, bool saveAll)
        {
            // Because the text is buffered in memory, the index file on disk is truncated only
            // once the full text exists, and not at all if nothing was written.
            using var stream = new MemoryStream(1024);
            using var cw = new DoodadDatabaseWriter(db, path, stream) {WriteAllDoodads = saveAll};
            cw.WriteToFile(reflection);
            cw.Flush();
            if (stream.Length <= 0)
                return;

            using (var fileStream = FileHelper.OpenWriteTruncate(path))
            {
                stream.Position = 0;
                stream.CopyTo(fileStream);
            }

            foreach (var doodad in db.Doodads.Values)
            {
                doodad.Saved = true;
                doodad.SavedName = doodad.Name;
                doodad.SavedPath = doodad.Path;
            }
        }

        private void WriteToFile(CandideReflection reflection)
        {
            string parentDir = Path.GetDirectoryName(_path);

            // Header
            Write(Start, 0, 3);
            // StreamWriter.Write(int) emits the number as text, so with versions 1 and 0 the
            // header line reads "cdb10", the exact string the reader checks.
            Write(VersionMajor);
            Write(VersionMinor);
            WriteLine();

            // Doodads
            foreach (var doodad in Db.Doodads.Values)
            {
                // Lowercasing runs before the rename test, so a name that differs from SavedName
                // only by case also counts as a rename.
                doodad.Name = doodad.Name.ToLowerInvariant();
                if (doodad.Saved && (doodad.Name != doodad.SavedName || doodad.SavedPath != doodad.Path))
                {
                    // Doodad has been renamed.
                    string oldDoodadPath = $"{parentDir}/{doodad.SavedPath}/{doodad.SavedName}.cdx";
                    if (File.Exists(oldDoodadPath))
                    {
                        WarningHelper.Warning("Deleting old Doodad file, since it has been renamed. Path: '" + oldDoodadPath + "'");
                        File.Delete(oldDoodadPath);
                    }
                }
                
                string doodadDir = parentDir + "/" + doodad.Path;
                string doodadPath = doodadDir + "/" + doodad.Name + ".cdx";

                string database_path = doodad.Path + "/" + doodad.Name;

                // The entry line is written whether or not the doodad's own file is rewritten
                // below, so the index lists every doodad.
                WriteLine("{0} {1}", doodad.Guid, database_path);

                try
                {
                    if (doodad.HasBeenChanged || WriteAllDoodads)
                    {
                        Directory.CreateDirectory(doodadDir);
                        DoodadWriter.WriteToFile(reflection, doodad, doodadPath);
                        // If the write throws, this flag stays set and the next save tries again.
                        doodad.HasBeenChanged = false;
                    }
                }
                catch (Exception)
                {
                    WarningHelper.Warning("Failed to write doodad when saving DoodadDatabase!");
                }
            }

            // Delete removed Doodads
            foreach (var (path, nameKey) in Db.RemovedDoodads)
            {
                // A doodad re-added under the same path and name is skipped, so its current file
                // is not deleted.
                if (Db.Doodads.ContainsKey((path, nameKey)))
                    continue;

                string removedDoodadPath = $"{parentDir}/{path}/{nameKey}.cdx";
                if (File.Exists(removedDoodadPath))
                {
                    WarningHelper.Warning("Deleting old Doodad file, since it has been removed from the database. Path: '" + removedDoodadPath + "'");
                    File.Delete(removedDoodadPath);
                }
            }
            
            Db.RemovedDoodads.Clear();
        }
    }
}
