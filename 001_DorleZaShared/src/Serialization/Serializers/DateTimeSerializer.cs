/*
 * Stores a DateTime as its 64-bit tick count and rebuilds it with new DateTime(ticks). Kind is not
 * written, so a value that is read back always has DateTimeKind.Unspecified.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class DateTimeSerializer : ITypeSerializer
    {
        public byte TypeCode => 35;
        public Type Type => typeof(DateTime);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            var dateTime = (DateTime)value;
            writer.Write(dateTime.Ticks);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            var t = deserializer.Reader.ReadInt64();
            return new DateTime(t);
        }
    }
}
