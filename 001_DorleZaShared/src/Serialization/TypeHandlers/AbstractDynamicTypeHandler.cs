using DorleZa.Shared.Helpers;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

/// <summary>
/// A *good* responsible abstract handler that *dynamically* accepts any derived instance of <see cref="Type"/> and
/// uses <see cref="CustomSerialize"/> and <see cref="CustomDeserialize"/> to handle the serializing process.
/// </summary>
public abstract class AbstractDynamicTypeHandler : ITypeHandler
{
    public abstract byte TypeCode { get; }
    public virtual System.Type? Type => null;
    public virtual bool CanHandle(CandideReflection reflection, System.Type type) => type == Type;

    public abstract int Version { get; }
    
    public abstract object? Clone(CandideReflection reflection, object? source);
    /// <summary>
    /// Reads the version first; the dynamic header and length prefix must already have been
    /// consumed by the caller.
    /// </summary>
    public object Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
    {
        var version = deserializer.Reader!.Read7BitEncodedInt();
        return CustomDeserialize(reflection, deserializer, target, version);
    }

    /// <summary>
    /// Deserialize the object using a reader with the provided version.
    /// </summary>
    /// <param name="reflection">The reflection in use.</param>
    /// <param name="deserializer">The deserializer.</param>
    /// <param name="target">The target object. Can be null if serializing an empty value.</param>
    /// <param name="version">The serialized version.</param>
    /// <returns>The deserialized object.</returns>
    public abstract object? CustomDeserialize(CandideReflection reflection, CandideDeserializer deserializer,
        object target,
        int version);

    public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object? source)
    {
        // The header is written even for null, as two zeros, and nothing follows it.
        serializer.WriteDynamicHeader(writer, source);

        if (source == null) return;
        
        // The version lives inside the length-prefixed block, so readers can skip unknown data by
        // length.
        serializer.WriteWithLengthPrefix(reflection, writer, memoryWriter =>
        {
            memoryWriter.Write7BitEncodedInt(Version);
            CustomSerialize(reflection, serializer, memoryWriter, source);
        });
    }

    /// <summary>
    /// Serialize the given object.
    /// </summary>
    /// <param name="reflection">The reflection in use.</param>
    /// <param name="serializer">The serializer.</param>
    /// <param name="writer">The writer to write the data to.</param>
    /// <param name="source">The serialized object.</param>
    public abstract void CustomSerialize(CandideReflection reflection, CandideSerializer serializer,
        ExtendedBinaryWriter writer,
        object source);

    /// <summary>
    /// Always throws; CopyFields on types with a dynamic handler fails.
    /// </summary>
    public void CopyFields(CandideReflection candideReflection, object target, object source)
    {
        throw new NotSupportedException("Copying fields is not supported by dynamic type handlers.");
    }
}
