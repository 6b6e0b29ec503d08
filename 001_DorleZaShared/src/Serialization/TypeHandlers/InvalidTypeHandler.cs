/*
 * Handler whose CanHandle accepts no type. Serialize and Deserialize only raise a warning, writing
 * nothing and returning null, and Clone hands back the source unchanged.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class InvalidTypeHandler: ITypeHandler
{
  public byte TypeCode => 0;
  public object Clone(CandideReflection reflection, object source)
  {
    return source;
  }

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
  {
    WarningHelper.Warning("Tried to deserialize invalid type handler.");
    return null;
  }

  public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
  {
    // Nothing is written, so this value adds no bytes to the stream.
    WarningHelper.Warning("Tried to serialize invalid type handler");
  }

  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    throw new NotImplementedException();
  }

  public bool CanHandle(CandideReflection reflection, Type type)
  {
    return false;
  }
}
