/*
 * Writes strings in plain or compact form, chosen by SerializationProperties.CompactStrings.
 * GetTypeCode reports 34 for compact and 33 for plain, so the code and the payload agree.
 */
using System;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class StringTypeHandler : ITypeHandler
{
  public byte TypeCode => 33;
  
  public Type Type => typeof(string);

  public object? Clone(CandideReflection reflection, object source)
  {
    // Strings are immutable, so the clone shares the source reference.
    return source;
  }

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
  {
    throw new NotImplementedException();
  }
  
  public readonly StringSerializer StringSerializer = new();
  public readonly CompactStringSerializer CompactStringSerializer = new();

  public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
  {
    // The same CompactStrings flag drives GetTypeCode, so both must read the same properties for
    // the stored code to match the form written.
    if (serializer.Properties.CompactStrings)
    {
      CompactStringSerializer.Write(reflection, serializer, writer, source);
    }
    else
    {
      StringSerializer.Write(reflection, serializer, writer, source);
    }
  }

  public byte GetTypeCode(CandideReflection reflection, SerializationProperties properties, Type type)
  {
    return properties.CompactStrings ? (byte)34 : TypeCode;
  }

  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    throw new NotImplementedException();
  }
}
