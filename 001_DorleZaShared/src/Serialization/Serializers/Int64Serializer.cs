/*
 * Writes a long through the writer and reads it back with ReadInt64; Type ties this serializer to
 * long, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class Int64Serializer : ITypeSerializer
    {
        public byte TypeCode => 4;
        public Type Type => typeof(long);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((long)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadInt64();
        }
    }
}
