using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class Float128Serializer : ITypeSerializer
    {
        public byte TypeCode => 9;
        public Type Type => null;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            // We don't support this, as C# doesn't actually have float128 (let's hope this never comes up)
            // Its sixteen bytes are still read, so the next value starts where it should.
            deserializer.Reader.ReadBytes(16);
            return 0.0;
        }
    }
}
