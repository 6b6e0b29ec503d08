using System.Text;
using DorleZa.Shared.EntityComponentStuff;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Storage;

/// <summary>
/// BinaryWriter with overloads for the engine's types. Every overload has a matching Read method
/// in ExtendedBinaryReader that consumes the same layout.
/// </summary>
public class ExtendedBinaryWriter : BinaryWriter
{
    public ExtendedBinaryWriter(Stream output) : base(output)
    {
    }

    public ExtendedBinaryWriter(Stream output, Encoding encoding) : base(output, encoding)
    {
    }

    public ExtendedBinaryWriter(Stream output, Encoding encoding, bool leaveOpen) : base(output, encoding, leaveOpen)
    {
    }

    public void Write(Vector2 value)
    {
        Write(value.X);
        Write(value.Y);
    }

    public void Write(Vector3 value)
    {
        Write(value.X);
        Write(value.Y);
        Write(value.Z);
    }

    public void Write(Vector4 value)
    {
        Write(value.X);
        Write(value.Y);
        Write(value.Z);
        Write(value.W);
    }

    /// <summary>
    /// The sixteen elements row by row, M11 first.
    /// </summary>
    public void Write(Matrix value)
    {
        for (var i = 0; i < 16; i++)
        {
            Write(value[i]);
        }
    }

    public void Write(Guid value)
    {
        Span<byte> bytes = stackalloc byte[16];
        value.TryWriteBytes(bytes);
        Write(bytes);
    }

    /// <summary>
    /// Width and height, then the pixels as packed colors.
    /// </summary>
    public void Write(Texture2D texture)
    {
        var pixels = new Color[texture.Width * texture.Height];
        texture.GetData(pixels);
        Write7BitEncodedInt(texture.Width);
        Write7BitEncodedInt(texture.Height);
        foreach (var pixel in pixels)
        {
            Write(pixel.PackedValue);
        }
    }

    /// <summary>
    /// The vertices, the texture coordinates (a count of 0 when there are none), the faces as
    /// vertex indices, then each surface as indices into the faces followed by its hull.
    /// </summary>
    public void Write(IndexedMesh mesh)
    {
        Write7BitEncodedInt(mesh.Verts.Count);
        foreach (var vert in mesh.Verts)
        {
            Write(vert);
        }

        Write7BitEncodedInt(mesh.Uvs?.Count ?? 0);
        foreach (var uv in mesh.Uvs ?? [])
        {
            Write(uv);
        }

        var faceIndices = new Dictionary<IndexedFace, int>(mesh.Faces.Count, ReferenceEqualityComparer.Instance);
        Write7BitEncodedInt(mesh.Faces.Count);
        foreach (var face in mesh.Faces)
        {
            faceIndices[face] = faceIndices.Count;
            Write7BitEncodedInt(face.I1);
            Write7BitEncodedInt(face.I2);
            Write7BitEncodedInt(face.I3);
        }

        var surfaces = mesh.Surfaces ?? [];
        Write7BitEncodedInt(surfaces.Count);
        foreach (var surface in surfaces)
        {
            Write7BitEncodedInt(surface.Faces.Count);
            foreach (var face in surface.Faces)
            {
                Write7BitEncodedInt(faceIndices[face]);
            }

            Write7BitEncodedInt(surface.Hull.Length);
            foreach (var index in surface.Hull)
            {
                Write7BitEncodedInt(index);
            }
        }
    }

    /// <summary>
    /// The name, the byte length of the rest, the active flag, the field count, then each field as
    /// its name, its data length and its data, so a reader can skip an unknown component or field.
    /// </summary>
    public void Write(EntityComponent component)
    {
        Write(component.Name);
        using var body = new MemoryStream();
        using var bodyWriter = new ExtendedBinaryWriter(body);
        bodyWriter.Write(component.IsActive);
        bodyWriter.Write7BitEncodedInt(component.Fields.Count);
        foreach (var (name, field) in component.Fields)
        {
            bodyWriter.Write(name);
            using var data = new MemoryStream();
            using var dataWriter = new ExtendedBinaryWriter(data);
            field.Write(dataWriter);
            dataWriter.Flush();
            bodyWriter.Write7BitEncodedInt((int)data.Length);
            bodyWriter.Write(data.GetBuffer(), 0, (int)data.Length);
        }

        bodyWriter.Flush();
        Write7BitEncodedInt((int)body.Length);
        Write(body.GetBuffer(), 0, (int)body.Length);
    }
}
