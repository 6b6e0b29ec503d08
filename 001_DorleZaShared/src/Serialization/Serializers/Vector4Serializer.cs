/*
 * Stores a Vector4 with the writer's Vector4 overload and reads it with ReadVector4. The result is
 * boxed because Read returns object, and both helpers must agree on the layout.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class Vector4Serializer : ITypeSerializer
{
    public byte TypeCode => 68;

    public Type Type => typeof(Vector4);

    public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
    {
        writer.Write((Vector4)value);
    }

    public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
    {
		return deserializer.Reader.ReadVector4();
    }
}
