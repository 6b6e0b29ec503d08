/*
 * Stores a Matrix with the writer's Matrix overload and reads it with ReadMatrix, which fills an
 * out value that is then boxed. Those two helpers set the layout and must stay in step.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class MatrixSerializer : ITypeSerializer
{
    public byte TypeCode => 64;

    public Type Type => typeof(Matrix);

    public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
    {
        writer.Write((Matrix)value);
    }

    public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
    {
        deserializer.Reader.ReadMatrix(out var result);
        return result;
    }
}
