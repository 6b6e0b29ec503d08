/*
 * Writes a string as a 7-bit encoded id taken from the serializer's string table and reads it back
 * through the deserializer's table, so both sides need the same id-to-string mapping.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class CompactStringSerializer : ITypeSerializer
{
	public byte TypeCode => 34;

	public Type? Type => null;

	public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
	{
		writer.Write7BitEncodedInt(serializer.GetStringId((string)value));
	}

	public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
	{
		return deserializer.GetStringFromId(deserializer.Reader.Read7BitEncodedInt());
	}
}
