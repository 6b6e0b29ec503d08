/*
 * Writes a float through the writer and reads it back with ReadSingle; Type ties this serializer
 * to float, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class Float32Serializer : ITypeSerializer
    {
        public byte TypeCode => 7;
        public Type Type => typeof(float);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((float)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadSingle();
        }
    }
}
