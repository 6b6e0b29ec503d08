/*
 * Stores a Vector2 with the writer's Vector2 overload and reads it with ReadVector2. The result is
 * boxed because Read returns object, and both helpers must agree on the component layout.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class Vector2Serializer : ITypeSerializer
{
    public byte TypeCode => 66;

    public Type Type => typeof(Vector2);

    public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
    {
        writer.Write((Vector2)value);
    }

    public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
    {
		return deserializer.Reader.ReadVector2();
    }
}
