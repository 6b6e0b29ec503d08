/*
 * Passes a decimal straight to the writer's decimal overload and reads it back with ReadDecimal;
 * Type ties this serializer to decimal and TypeCode tags it in the stream.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class DecimalSerializer : ITypeSerializer
    {
        public byte TypeCode => 10;
        public Type Type => typeof(decimal);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((decimal)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadDecimal();
        }
    }
}
