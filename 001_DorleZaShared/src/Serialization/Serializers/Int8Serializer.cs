/*
 * Writes an sbyte through the writer and reads it back with ReadSByte; Type ties this serializer
 * to sbyte, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class Int8Serializer : ITypeSerializer
    {
        public byte TypeCode => 1;
        public Type Type => typeof(sbyte);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((sbyte)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadSByte();
        }
    }
}
