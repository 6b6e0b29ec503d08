/*
 * Covers the unsigned 128-bit integer tag: nothing is written or read, and Read always returns
 * zero as a ulong, whatever was stored.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class UInt128Serializer : ITypeSerializer
    {
        public byte TypeCode => 21;
        public Type Type => null;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return (ulong)0;
        }
    }
}
