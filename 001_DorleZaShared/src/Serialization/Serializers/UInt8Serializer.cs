/*
 * Writes a byte through the writer and reads it back with ReadByte; Type ties this serializer to
 * byte, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class UInt8Serializer : ITypeSerializer
    {
        public byte TypeCode => 17;
        public Type Type => typeof(byte);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((byte)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadByte();
        }
    }
}
