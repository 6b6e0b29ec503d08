/*
 * Serializes Nullable<T> for non-enum T by handing the boxed value to the handler of its runtime
 * type. Its reported type code is that of the inner type. Nullable enums are admitted by
 * EnumTypeHandler.CanHandle instead.
 */
using System;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class NullableTypeHandler: ITypeHandler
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
    // A Nullable<T> with a value is boxed as T itself, so an int? holding 5 reports int here.
    var type = source.GetType();
    var handler = reflection.GetTypeHandler(type);
    // For an enum runtime type, the handler's type code byte is written before the payload.
    if (type.IsEnum)
    {
      writer.Write(handler.GetTypeCode(reflection, serializer.Properties, type));
    }
    handler.Serialize(reflection, serializer, writer, source);
  }

  public bool CanHandle(CandideReflection reflection, Type type)
  {
    return type.IsGenericType
           && type.GetGenericTypeDefinition() == typeof(Nullable<>)
           && !type.GenericTypeArguments[0].IsEnum;
  }

  public byte GetTypeCode(CandideReflection reflection, SerializationProperties properties, Type type)
  {
    // With no type, the handler's own TypeCode of 0 is returned.
    if (type == null) return TypeCode;

    var innerType = type.GenericTypeArguments[0];
    // Nullable enums report 38, as EnumTypeHandler does. Others report the inner type's handler
    // code, so int? reports the int handler's code.
    if (innerType.IsEnum)
    {
      return 38;
    }
    var handler = reflection.GetTypeHandler(innerType);
    return handler.GetTypeCode(reflection, properties, innerType);
  }

  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    throw new NotImplementedException();
  }
}
