/*
 * Writes a bool through the writer and reads it back with ReadBoolean, with no header or length;
 * Type ties this serializer to bool, and TypeCode tags the value in the stream.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class BoolSerializer : ITypeSerializer
    {
        public byte TypeCode => 15;
        public Type Type => typeof(bool);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((bool)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadBoolean();
        }
    }
}
