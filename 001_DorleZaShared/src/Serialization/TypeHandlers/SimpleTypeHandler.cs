/*
 * Adapts a single ITypeSerializer into a handler: TypeCode and Type come from the serializer, and
 * reads and writes pass straight through to it. Clone returns the source unchanged.
 */
using System;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class SimpleTypeHandler: ITypeHandler
{
  public readonly ITypeSerializer Serializer;

  public SimpleTypeHandler(ITypeSerializer serializer)
  {
    Serializer = serializer;
  }

  public byte TypeCode => Serializer.TypeCode;
  public Type Type => Serializer.Type;
  
  public object Clone(CandideReflection reflection, object source)
  {
    return source;
  }

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
  {
    // The target's runtime type is passed as the type to read.
    return Serializer.Read(reflection, deserializer, target.GetType());
  }

  public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
  {
    Serializer.Write(reflection, serializer, writer, source);
  }

  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    throw new NotImplementedException();
  }
}
