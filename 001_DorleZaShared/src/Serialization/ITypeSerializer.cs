/*
 * Contract for low-level readers and writers that are looked up by TypeCode and, when Type is not
 * null, also by type.
 */
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization;

public interface ITypeSerializer
{
    byte TypeCode { get; }
    void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object? value);
    object? Read(CandideReflection reflection, CandideDeserializer deserializer, System.Type type);

    System.Type? Type => null;
}
