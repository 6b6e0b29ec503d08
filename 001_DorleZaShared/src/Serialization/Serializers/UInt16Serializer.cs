/*
 * Writes a ushort through the writer and reads it back with ReadUInt16; Type ties this serializer
 * to ushort, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class UInt16Serializer : ITypeSerializer
    {
        public byte TypeCode => 18;
        public Type Type => typeof(ushort);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((ushort)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadUInt16();
        }
    }
}
