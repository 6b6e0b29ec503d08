/*
 * Serializes values whose declared type is an interface, an abstract type or object. It writes
 * string ids for the runtime type's assembly and full name, then that type's code and payload
 * through the handler for the concrete type.
 */
using System;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class InterfaceTypeHandler : ITypeHandler
{
  public byte TypeCode => 48;

  public object Clone(CandideReflection reflection, object source)
  {
    throw new NotImplementedException();
  }

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
  {
    throw new NotImplementedException();
  }

  public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object? source)
  {
    if (source == null)
    {
      // A null source writes only these two zero ids, with no type code or payload after them.
      writer.Write7BitEncodedInt(0); // Null string
      writer.Write7BitEncodedInt(0); // Null string
      return;
    }
    var objectType = source.GetType();
    var objectAssemblyName = reflection.GetAssemblyName(objectType.Assembly) ?? throw new Exception("Null assembly name");
    if (objectType.FullName == null) throw new Exception("Null type name");
    // Both names go through serializer.GetStringId and only the returned ids are written, assembly
    // first and then the full type name.
    var assemblyNameId = serializer.GetStringId(objectAssemblyName);
    var typeAssemblyId = serializer.GetStringId(objectType.FullName);
    writer.Write7BitEncodedInt(assemblyNameId);
    writer.Write7BitEncodedInt(typeAssemblyId);
      
    // The handler is chosen for the runtime type rather than the declared one. Its type code is
    // written just before its payload.
    var handler = reflection.GetTypeHandler(objectType);
    serializer.WriteTypeCode(reflection, writer, handler, objectType);
    handler.Serialize(reflection, serializer, writer, source);
  }

  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    throw new NotImplementedException();
  }

  public bool CanHandle(CandideReflection reflection, Type type)
  {
    return type.IsInterface || type.IsAbstract || type == typeof(object);
  }
}
