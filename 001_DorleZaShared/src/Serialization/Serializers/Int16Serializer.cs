/*
 * Writes a short through the writer and reads it back with ReadInt16; Type ties this serializer to
 * short, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class Int16Serializer : ITypeSerializer
    {
        public byte TypeCode => 2;
        public Type Type => typeof(short);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((short)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadInt16();
        }
    }
}
