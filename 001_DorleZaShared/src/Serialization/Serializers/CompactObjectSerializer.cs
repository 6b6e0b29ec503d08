/*
 * Handles reading only: Read passes straight to ObjectSerializer.Deserialize with compact set to
 * true, so the shared object path reads the compact layout. Write throws NotImplementedException.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class CompactObjectSerializer : ITypeSerializer
    {
        public byte TypeCode => 32;
        public Type Type => null;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            throw new NotImplementedException();
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return ObjectSerializer.Deserialize(reflection, deserializer, type, true);
        }
    }
}
