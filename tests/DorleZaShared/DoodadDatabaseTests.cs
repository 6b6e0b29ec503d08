/*
 * Writes a doodad database holding two doodads to a file, then reads it back. It checks that each
 * doodad survives by its Guid, along with its name, its mesh offset and its vertices. The two
 * doodads have the same name and path, which tests the renaming on add. A temporary folder holds
 * the file and is deleted afterwards.
 */
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;

namespace Tests.DorleZaShared;

// CandideReflection.Instance fills its maps lazily and is not thread-safe, so these run one at a time.
[Collection("CandideReflection")]
public class DoodadDatabaseTests
{
    /// <summary>
    /// Builds a minimal doodad with one triangle and one surface whose hull is that triangle,
    /// offset 2 units up in Y.
    /// </summary>
    private static BaseDoodad Doodad(string name, string path)
    {
        var mesh = new IndexedMesh { Verts = [new(0, 0, 0), new(1, 0, 0), new(0, 1, 0)], Faces = [] };
        mesh.Faces.Add(new IndexedFace(0, 1, 2, mesh));
        mesh.Surfaces = [new IndexedSurface(mesh.Faces, [0, 1, 2], mesh)];
        return new BaseDoodad { Name = name, Path = path, Mesh = mesh, MeshOffset = new Vector3(0, 2, 0) };
    }

    [Fact]
    public void ADatabaseWrittenToFilesReadsBackWithItsDoodads()
    {
        var folder = Directory.CreateTempSubdirectory("doodads").FullName;
        try
        {
            var database = new DoodadDatabase();
            var rock = Doodad("Rock", "nature");
            database.AddDoodad(rock);
            // This second doodad is a separate object with the same name and path as rock.
            database.AddDoodad(Doodad("Rock", "nature"));
            var path = Path.Combine(folder, "doodads.cdb");

            DoodadDatabaseWriter.WriteToFile(CandideReflection.Instance, database, path, true);
            var read = DoodadDatabaseReader.ReadDatabase(path, null!, null!, CandideReflection.Instance);

            // GuidMap has two entries, so both doodads were written despite sharing a name.
            Assert.Equal(2, read.GuidMap.Count);
            var copy = read.GuidMap[rock.Guid];
            // The second "Rock" was renamed on adding, and names are lowercased when written.
            Assert.Equal("rock", copy.Name);
            Assert.Equal("rock(2)", read.Doodads.Keys.Single(k => k.name != "rock").name);
            Assert.Equal(new Vector3(0, 2, 0), copy.MeshOffset);
            Assert.Equal(rock.Mesh!.Verts, copy.Mesh!.Verts);
            // Doodads read from the file come back marked as saved.
            Assert.True(copy.Saved);
        }
        finally
        {
            // The recursive delete removes the written file along with the folder, even if an
            // assertion failed.
            Directory.Delete(folder, true);
        }
    }
}
