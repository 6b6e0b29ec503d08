/*
 * Contract for per-type logic that clones, copies fields, serializes and deserializes objects, and
 * that reports the type code it writes.
 */
using System.Runtime.CompilerServices;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization;

public interface ITypeHandler
{
    byte TypeCode { get; }


    object? Clone(CandideReflection reflection, object source);
    object Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target);
    void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source);
    void CopyFields(CandideReflection candideReflection, object target, object source);
    System.Type? Type => null;

    /// <summary>
    /// Handlers with a null Type are kept as wide handlers and asked through CanHandle, so they
    /// must override this to match anything.
    /// </summary>
    bool CanHandle(CandideReflection reflection, System.Type type) => type == Type;
    /// <summary>
    /// The default ignores both the properties and the type, and always returns the fixed TypeCode.
    /// </summary>
    byte GetTypeCode(CandideReflection reflection, SerializationProperties properties, System.Type type)
    {
        return TypeCode;
    }
}
