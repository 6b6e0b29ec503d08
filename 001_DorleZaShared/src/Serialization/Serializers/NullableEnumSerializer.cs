/*
 * Reads an enum or nullable enum stored as a type code followed by its underlying value; Write
 * emits nothing.
 */
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class NullableEnumSerializer : ITypeSerializer
    {
        public byte TypeCode => 38;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            byte runtimeTypeCode = deserializer.Reader.ReadByte();
            var typeHandler = reflection.GetSerializer(runtimeTypeCode);

            var enumValue = typeHandler.Read(reflection, deserializer, type);
            // For Nullable<E> the enum type is the first generic argument; Enum.ToObject then
            // turns the integer that was read into that enum.
            var enumType = type.IsEnum ? type : type.GenericTypeArguments[0];

            return Enum.ToObject(enumType, enumValue);
        }
    }
}
