/*
 * Encodes null: the tag alone carries the value, so Write emits no bytes, and Read consumes none
 * and always returns null.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class NullSerializer : ITypeSerializer
    {
        public byte TypeCode => 0;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            // Nothing for us to write.
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return null;
        }
    }
}
