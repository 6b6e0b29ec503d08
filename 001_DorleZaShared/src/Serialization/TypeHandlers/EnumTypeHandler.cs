/*
 * Serializes enum values and nullable enums as their underlying integral type: first that
 * serializer's type code byte, then the value. Clone returns the boxed value itself, since an enum
 * value cannot be changed in place.
 */
using System;
using System.Runtime.CompilerServices;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class EnumTypeHandler: ITypeHandler
{
  
  public byte TypeCode => 0;
  public object Clone(CandideReflection reflection, object source)
  {
    return source;
  }

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
  {
    throw new NotImplementedException();
  }

  public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
  {
    var type = source.GetType();
    var underlyingType = Enum.GetUnderlyingType(type);
    // An enum with the default int base resolves to the serializer registered for int. A
    // long-based enum resolves to the one for long.
    var underlyingSerializer = reflection.SerializersMap[underlyingType];
    writer.Write(underlyingSerializer.TypeCode);
    underlyingSerializer.Write(reflection, serializer, writer, source);
  }

  public bool CanHandle(CandideReflection reflection, Type type)
  {
    return type.IsEnum || (type.IsGenericType
                       && type.GetGenericTypeDefinition() == typeof(Nullable<>)
                       && type.GenericTypeArguments[0].IsEnum);
  }

  public byte GetTypeCode(CandideReflection reflection, SerializationProperties properties, Type type)
  {
    // This returns 0 only when no type is given; every enum type gets 38.
    if (type == null) return 0;
    return 38;
  }

  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    throw new NotImplementedException();
  }
}
