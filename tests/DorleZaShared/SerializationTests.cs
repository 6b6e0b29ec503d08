/*
 * Round-trips object graphs through CandideSerializer and CandideDeserializer using
 * CandideReflection.Instance, and clones them with it. RoundTrip writes a Sample to a memory
 * stream, rewinds it and reads it back. Most tests build a graph, round-trip or clone it, and
 * compare the fields. Two tests instead write or edit raw bytes to check how the reader steps past
 * a value it cannot map. The shared reflection instance is the only state the tests have in
 * common.
 */
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using Microsoft.Xna.Framework;

namespace Tests.DorleZaShared;

// CandideReflection.Instance fills its maps lazily and is not thread-safe, so these run one at a time.
[Collection("CandideReflection")]
public class SerializationTests
{
    public enum Kind { None, Stone, Wood }

    public class Part
    {
        public string Name = "";
        public Vector3 Size;
    }

    public record Way(int Side, Vector3 Corner);

    /// <summary>
    /// Holds one field of each kind the tests cover: primitives, a string, XNA vectors, a matrix, a
    /// colour, an enum, a list, a nested class, a mesh, a list of records and a three-dimensional
    /// array. The nullable fields stay null unless a test sets them.
    /// </summary>
    public class Sample
    {
        public int Count;
        public string Title = "";
        public Vector2 Position;
        public Guid Id;
        public Matrix Transform;
        public Kind Kind;
        public List<int> Numbers = new();
        public Part? Child;
        public Color Tint;
        public IndexedMesh? Mesh;
        public List<Way>? Ways;
        public int[,,]? Cells;
    }

    /// <summary>
    /// compactStrings only switches CompactStrings on the writer; the reader is given no matching
    /// setting and must still read both forms back.
    /// </summary>
    private static Sample RoundTrip(Sample source, bool compactStrings)
    {
        using var stream = new MemoryStream();
        var serializer = new CandideSerializer { Properties = { CompactStrings = compactStrings } };
        // The empty block disposes what Serialize returns before the stream is rewound for
        // reading.
        using (serializer.Serialize(CandideReflection.Instance, stream, source, true))
        {
        }

        stream.Position = 0;
        return new CandideDeserializer(null!, null!).Deserialize<Sample>(CandideReflection.Instance, stream);
    }

    /// <summary>
    /// Runs once with compact strings off and once with them on, so both string encodings must read
    /// back to the same values.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnObjectGraphReadsBackAsWritten(bool compactStrings)
    {
        var source = new Sample
        {
            Count = 42,
            Title = "stone wall",
            Position = new Vector2(1.5f, -2f),
            Id = Guid.NewGuid(),
            Transform = Matrix.CreateRotationZ(0.5f) * Matrix.CreateTranslation(1, 2, 3),
            Kind = Kind.Wood,
            Numbers = [3, 1, 4],
            Child = new Part { Name = "door", Size = new Vector3(1, 2, 3) },
            Tint = Color.CornflowerBlue,
        };

        var copy = RoundTrip(source, compactStrings);

        Assert.Equal(source.Count, copy.Count);
        Assert.Equal(source.Title, copy.Title);
        Assert.Equal(source.Position, copy.Position);
        Assert.Equal(source.Id, copy.Id);
        Assert.Equal(source.Transform, copy.Transform);
        Assert.Equal(source.Kind, copy.Kind);
        Assert.Equal(source.Numbers, copy.Numbers);
        Assert.Equal("door", copy.Child!.Name);
        Assert.Equal(source.Child.Size, copy.Child.Size);
        Assert.Equal(source.Tint, copy.Tint);
    }

    [Fact]
    public void AFloat128KeyIsReadWholeSoTheValuesAfterItReadBack()
    {
        using var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
        {
            writer.Write(CandideFormat.Header);
            writer.Write(CandideFormat.Dictionary); // its keys, then its values
            writer.Write7BitEncodedInt(1);
            // The sixteen key bytes follow the type byte, and the value 7 reads back only if the
            // reader consumes all sixteen before the value count.
            writer.Write(CandideFormat.Float128);
            writer.Write(new byte[16]);
            writer.Write7BitEncodedInt(1);
            writer.Write(CandideFormat.Int32);
            writer.Write(7);
        }

        stream.Position = 0;
        var copy = new CandideDeserializer(null!, null!).Deserialize<Dictionary<double, int>>(CandideReflection.Instance, stream);

        Assert.Equal(7, copy[0.0]);
    }

    [Fact]
    public void AnElementOfATypeNoLongerFoundIsPassedOverAndTheNextReadsBack()
    {
        using var stream = new MemoryStream();
        using (new CandideSerializer().Serialize(CandideReflection.Instance, stream, new List<object> { new Part { Name = "door" }, 7 }, true))
        {
        }

        // As a class renamed since the stream was written.
        var bytes = stream.ToArray();
        var name = System.Text.Encoding.UTF8.GetBytes("SerializationTests+Part");
        var at = bytes.AsSpan().IndexOf(name);
        // Overwrites one character near the end of the written type name, so the reader finds no
        // such type. That element reads back as null while the 7 after it still reads.
        bytes[at + name.Length - 3] = (byte)'x';

        var copy = new CandideDeserializer(null!, null!).Deserialize<List<object>>(CandideReflection.Instance, new MemoryStream(bytes));

        Assert.Equal([null, 7], copy);
    }

    [Fact]
    public void CloneCopiesTheGraphDeeply()
    {
        var source = new Sample { Numbers = [1, 2], Child = new Part { Name = "a" } };

        var clone = CandideReflection.Instance.Clone(source);

        Assert.NotSame(source.Child, clone.Child);
        Assert.NotSame(source.Numbers, clone.Numbers);
        Assert.Equal("a", clone.Child!.Name);
        Assert.Equal(source.Numbers, clone.Numbers);
    }

    [Fact]
    public void AMeshReadsBackWithItsFacesAndSurfaces()
    {
        var mesh = new IndexedMesh
        {
            Verts = [new(0, 0, 0), new(1, 0, 0), new(1, 1, 0), new(0, 1, 0)],
            Uvs = [new(0, 0), new(1, 0), new(1, 1), new(0, 1)],
            Faces = [],
        };
        mesh.Faces.Add(new IndexedFace(0, 1, 2, mesh));
        mesh.Faces.Add(new IndexedFace(0, 2, 3, mesh));
        // The surface shares the mesh's face list, so the read-back surface must point at the
        // copy's own face objects, as the last assertion checks.
        mesh.Surfaces = [new IndexedSurface(mesh.Faces, [0, 1, 2, 3], mesh)];

        var copy = RoundTrip(new Sample { Mesh = mesh }, true).Mesh!;

        Assert.Equal(mesh.Verts, copy.Verts);
        Assert.Equal(mesh.Uvs, copy.Uvs);
        Assert.Equal([2, 3], copy.Faces.Select(f => f.I3));
        var surface = Assert.Single(copy.Surfaces);
        // The hull, given as 0 to 3, reads back closed by its first index.
        Assert.Equal([0, 1, 2, 3, 0], surface.Hull);
        Assert.Same(copy.Faces[1], surface.Faces[1]);
    }

    [Fact]
    public void TwoEqualRecordsAreEachWritten()
    {
        // As two dungeon rooms of the same map hold equal ways out.
        var copy = RoundTrip(new Sample { Ways = [new Way(1, Vector3.One), new Way(1, Vector3.One)] }, true);

        // The equal records read back as two separate elements, not as one.
        Assert.Equal([new Way(1, Vector3.One), new Way(1, Vector3.One)], copy.Ways!);
    }

    [Fact]
    public void AThreeDimensionalArrayReadsBack()
    {
        var cells = new int[2, 3, 2];
        // Fills the array in row-major order with each cell's flat index; for example, i = 7 lands
        // at [7/6, 7/2%3, 7%2] = [1, 0, 1].
        for (var i = 0; i < cells.Length; i++) cells[i / 6, i / 2 % 3, i % 2] = i;

        var copy = RoundTrip(new Sample { Cells = cells }, true);

        Assert.Equal(cells, copy.Cells);
    }
}
