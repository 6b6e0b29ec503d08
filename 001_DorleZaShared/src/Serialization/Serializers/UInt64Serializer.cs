/*
 * Writes a ulong through the writer and reads it back with ReadUInt64; Type ties this serializer
 * to ulong, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class UInt64Serializer : ITypeSerializer
    {
        public byte TypeCode => 20;
        public Type Type => typeof(ulong);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((ulong)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadUInt64();
        }
    }
}
