/*
 * Turns a stream back into game values by reading fields in a fixed order with no tags or markers.
 * Vectors and matrices are runs of 32-bit floats and GUIDs are 16 raw bytes. Textures, meshes and
 * parameter sets are 7-bit-encoded counts followed by their elements. Texture and mesh reads
 * consume their whole record even when no GPU object can be made, so the next read starts at the
 * right byte. The graphics device given to the constructor decides whether textures come back as
 * Texture2D objects and whether mesh buffers are built. Callers must call the read methods in the
 * same order the data was written.
 */
using System.Text;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Storage;

/// <summary>
/// BinaryReader for what ExtendedBinaryWriter writes. Textures and meshes are rebuilt on the
/// graphics device it is given; without one (a server) their data is read and skipped.
/// </summary>
public class ExtendedBinaryReader : BinaryReader
{
    /// <summary>
    /// Null means no GPU objects are made: ReadTexture2D returns null after reading its pixels, and
    /// ReadIndexedMesh leaves buffer generation out.
    /// </summary>
    private readonly GraphicsDevice? _graphics;
    private readonly ContentManager? _content;

    /// <summary>
    /// Passes the stream and encoding to BinaryReader, so ReadString decodes with that encoding.
    /// Disposing this reader also closes the stream.
    /// </summary>
    public ExtendedBinaryReader(GraphicsDevice? graphics, ContentManager? content, Stream input, Encoding encoding) : base(input, encoding)
    {
        _graphics = graphics;
        _content = content;
    }

    /// <summary>
    /// Same as the constructor above, except that leaveOpen set to true keeps the stream open after
    /// this reader is disposed.
    /// </summary>
    public ExtendedBinaryReader(GraphicsDevice? graphics, ContentManager? content, Stream input, Encoding encoding, bool leaveOpen) : base(input, encoding, leaveOpen)
    {
        _graphics = graphics;
        _content = content;
    }

    public Vector2 ReadVector2()
    {
        // C# evaluates arguments left to right, so X is always read before Y; the same holds for
        // the wider vectors below.
        return new Vector2(ReadSingle(), ReadSingle());
    }

    public Vector3 ReadVector3()
    {
        return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
    }

    public Vector4 ReadVector4()
    {
        return new Vector4(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
    }

    /// <summary>
    /// Fills all 16 elements through Matrix's index, which runs row by row: 0 to 3 are M11 to M14,
    /// 4 to 7 are M21 to M24, and so on.
    /// </summary>
    public void ReadMatrix(out Matrix result)
    {
        result = new Matrix();
        for (var i = 0; i < 16; i++)
        {
            result[i] = ReadSingle();
        }
    }

    public Guid ReadGuid()
    {
        // Always asks for 16 bytes. If the stream ends early, ReadBytes returns fewer bytes and
        // the Guid constructor throws ArgumentException.
        return new Guid(ReadBytes(16));
    }

    public Texture2D? ReadTexture2D()
    {
        // Sizes are 7-bit encoded, so any value below 128 takes one byte; a 64 by 64 texture
        // spends two bytes on its size.
        var width = Read7BitEncodedInt();
        var height = Read7BitEncodedInt();
        // One packed 32-bit colour per pixel, row after row. A 4 by 2 image reads 8 values, which
        // is 32 bytes.
        var pixels = new Color[width * height];
        for (var i = 0; i < pixels.Length; i++)
        {
            // The little-endian uint goes straight into PackedValue with no channel reordering.
            pixels[i].PackedValue = ReadUInt32();
        }

        // The pixels are read before this check, so without a device the stream still moves past
        // the texture for the next read.
        if (_graphics == null) return null;
        var texture = new Texture2D(_graphics, width, height);
        // SetData gets exactly width * height elements, because the array was sized from the same
        // two numbers.
        texture.SetData(pixels);
        return texture;
    }

    /// <summary>
    /// Reads a mesh written by ExtendedBinaryWriter. With generateBuffers and a graphics device, its
    /// vertex and index buffers are built too.
    /// </summary>
    public IndexedMesh ReadIndexedMesh(bool generateBuffers)
    {
        // Verts, Faces and Surfaces always start as empty lists. This method assigns Uvs only when
        // the stream holds at least one UV.
        var mesh = new IndexedMesh
        {
            Verts = new List<Vector3>(),
            Faces = new List<IndexedFace>(),
            Surfaces = new List<IndexedSurface>()
        };
        // Order in the stream: vertices, then UVs, then faces, then surfaces; each section starts
        // with its own count.
        var vertCount = Read7BitEncodedInt();
        for (var i = 0; i < vertCount; i++)
        {
            mesh.Verts.Add(ReadVector3());
        }

        var uvCount = Read7BitEncodedInt();
        if (uvCount > 0)
        {
            mesh.Uvs = new List<Vector2>(uvCount);
            for (var i = 0; i < uvCount; i++)
            {
                mesh.Uvs.Add(ReadVector2());
            }
        }

        var faceCount = Read7BitEncodedInt();
        for (var i = 0; i < faceCount; i++)
        {
            // Each face is three 7-bit-encoded integers read left to right, plus the mesh that is
            // being built.
            mesh.Faces.Add(new IndexedFace(Read7BitEncodedInt(), Read7BitEncodedInt(), Read7BitEncodedInt(), mesh));
        }

        var surfaceCount = Read7BitEncodedInt();
        for (var i = 0; i < surfaceCount; i++)
        {
            var faces = new List<IndexedFace>();
            var surfaceFaceCount = Read7BitEncodedInt();
            for (var j = 0; j < surfaceFaceCount; j++)
            {
                // Surfaces point at faces by position in mesh.Faces, which is why every face is
                // read first. An index at or past the face count throws
                // ArgumentOutOfRangeException.
                faces.Add(mesh.Faces[Read7BitEncodedInt()]);
            }

            // Each surface stores a second count-prefixed run of integers after its face list.
            var hull = new int[Read7BitEncodedInt()];
            for (var j = 0; j < hull.Length; j++)
            {
                hull[j] = Read7BitEncodedInt();
            }

            mesh.Surfaces.Add(new IndexedSurface(faces, hull, mesh));
        }

        // Buffers need both the flag and a device; without a device the mesh comes back with its
        // data only.
        if (generateBuffers && _graphics != null)
            mesh.GenerateBuffers(_graphics);
        return mesh;
    }

    /// <summary>
    /// A count, then each key and value as strings.
    /// </summary>
    public Parameters ReadParameters()
    {
        // The count is read before any pair and is also passed to the Parameters constructor.
        var count = Read7BitEncodedInt();
        var parameters = new Parameters(count);
        for (var i = 0; i < count; i++)
        {
            var key = ReadString();
            // Keys and values alternate in the stream, with the key first.
            parameters.Dictionary[key] = ReadString();
        }

        return parameters;
    }
}
