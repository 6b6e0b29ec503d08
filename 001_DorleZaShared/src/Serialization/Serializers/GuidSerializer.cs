/*
 * Writes a Guid through the writer's Guid overload and reads it back with ReadGuid; Type ties this
 * serializer to Guid, and TypeCode tags it in the stream.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class GuidSerializer : ITypeSerializer
    {
        public byte TypeCode => 37;
        public Type Type => typeof(Guid);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            writer.Write((Guid)value);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return deserializer.Reader.ReadGuid();
        }
    }
}
