/*
 * Stores a TimeSpan as its Int64 tick count, so it round-trips exactly; 1.5 seconds is written as
 * 15,000,000 ticks.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class TimeSpanSerializer : ITypeSerializer
{
	public byte TypeCode => 36;

	public Type Type => typeof(TimeSpan);

	public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
	{
		TimeSpan timeSpan = (TimeSpan)value;
		writer.Write(timeSpan.Ticks);
	}

	public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
	{
		// Ticks are 100-nanosecond units, and the constructor rebuilds the same span from them.
		long ticks = deserializer.Reader.ReadInt64();
		return new TimeSpan(ticks);
	}
}
