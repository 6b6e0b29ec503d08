/*
 * Stores a Vector3 with the writer's Vector3 overload and reads it with ReadVector3. Those two
 * helpers set the stored layout, so they must stay in step.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class Vector3Serializer : ITypeSerializer
{
	public byte TypeCode => 67;

	public Type Type => typeof(Vector3);

	public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
	{
		writer.Write((Vector3)value);
	}

	public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
	{
		return deserializer.Reader.ReadVector3();
	}
}
