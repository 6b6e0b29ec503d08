/*
 * Writes a uint through the writer and reads it back with ReadUInt32; Type ties this serializer to
 * uint, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class UInt32Serializer : ITypeSerializer
    {
        public byte TypeCode => 19;
        public Type Type => typeof(uint);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((uint)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadUInt32();
        }
    }
}
