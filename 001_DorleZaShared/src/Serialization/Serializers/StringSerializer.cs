/*
 * Writes the whole string inline with the writer's string overload and reads it with ReadString,
 * unlike CompactStringSerializer, which stores only an id into a string table.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class StringSerializer : ITypeSerializer
{
	public byte TypeCode => 33;

	public Type Type => typeof(string);

	public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
	{
		writer.Write((string)value);
	}

	public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
	{
		return deserializer.Reader.ReadString();
	}
}
