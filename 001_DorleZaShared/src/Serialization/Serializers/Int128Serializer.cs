/*
 * Covers the 128-bit integer tag: nothing is written or read, and Read always returns 0L as a
 * long, whatever was stored.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class Int128Serializer : ITypeSerializer
    {
        public byte TypeCode => 5;
        public Type Type => null;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return 0L;
        }
    }
}
