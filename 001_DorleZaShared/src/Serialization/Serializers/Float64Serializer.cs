/*
 * Writes a double through the writer and reads it back with ReadDouble; Type ties this serializer
 * to double, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class Float64Serializer : ITypeSerializer
    {
        public byte TypeCode => 8;
        public Type Type => typeof(double);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((double)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadDouble();
        }
    }
}
