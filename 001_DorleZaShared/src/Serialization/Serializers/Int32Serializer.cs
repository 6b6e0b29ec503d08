/*
 * Writes an int through the writer and reads it back with ReadInt32; Type ties this serializer to
 * int, and TypeCode is the byte GetSerializer maps back to it.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class Int32Serializer : ITypeSerializer
    {
        public byte TypeCode => 3;
        public Type Type => typeof(int);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((int)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadInt32();
        }
    }
}
