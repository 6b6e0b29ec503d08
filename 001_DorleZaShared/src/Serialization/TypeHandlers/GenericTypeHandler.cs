#nullable enable
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

/// <summary>
/// Fallback handler for any type, writing managed fields by name with a length prefix per field and
/// for the whole object, so unknown or failing fields can be skipped on read.
/// </summary>
public class GenericTypeHandler : ITypeHandler
{
  public readonly Dictionary<string, FieldHandler> Info;
  public readonly Type HandledType;
  public readonly bool IsIgnored;
  private readonly bool _duplicatesOk;

  public GenericTypeHandler(CandideReflection reflection, Type handledType)
  {
    HandledType = handledType;

    var fields = ReflectionHelper.GetAllFields(handledType).ToArray();
    Info = new Dictionary<string, FieldHandler>(fields.Length);
    
    foreach (var field in fields)
    {
      var handler = new FieldHandler(field);
      Info.Add(field.Name, handler);
    }

    var hasDuplicatesAttribute = false;
    foreach (var attr in handledType.GetCustomAttributes())
    {
      if (attr is not DuplicatesOkAttribute)
        continue;

      hasDuplicatesAttribute = true;
      break;
    }

    _duplicatesOk = hasDuplicatesAttribute;

    if (HandledType.GetCustomAttribute<DoNotSerialize>() != null)
    {
      IsIgnored = true;
    }
  }

  public byte TypeCode => 16;
  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
    => Deserialize(reflection, deserializer, target, false);

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target, bool compact)
  {
    // Read count
    var fieldCount = deserializer.Reader.Read7BitEncodedInt();
    // A zero count is written with no length after it, so no length is read here and the target
    // comes back unchanged.
    if (fieldCount == 0) return target;

    // Read field byte length
    var length = deserializer.Reader.Read7BitEncodedInt();
    var startTypePosition = deserializer.Reader.BaseStream.Position;

    try
    {
      for (var i = 0; i < fieldCount; i++)
      {
        var typeCode = deserializer.Reader.ReadByte();
  
        string? name;
        if (compact)
        {
          var id = deserializer.Reader.Read7BitEncodedInt();
          name = deserializer.GetStringFromId(id);
        }
        else
        {
          name = deserializer.Reader.ReadString();
        }
  
        var fieldLength = deserializer.Reader.Read7BitEncodedInt();
  
        // The end position is fixed before reading so any mismatch, exception or skip can
        // reposition the stream to the next field.
        var startFieldPosition = deserializer.Reader.BaseStream.Position;
        var endFieldPosition = startFieldPosition + fieldLength;
        try
        {
          var serializer = reflection.GetSerializer(typeCode);
          if (serializer == null)
          {
            WarningHelper.Warning($"Unable to find serializer for type code {typeCode}. Skipping field {name} on {HandledType}.");
          }
          else
          {
            FieldHandler? info = null;
            if (name == null || !Info.TryGetValue(name, out info))
            {
              // The empty name marks extra data rather than a real field; it is read as the type
              // set by ExtraData or SetExtraDataType, which must be set first.
              if (name == ExtraDataIdentifier)
              {
                var data = serializer.Read(reflection, deserializer, _extraDataType!);
                deserializer.SetExtraData(target, data);
                if (deserializer.Reader.BaseStream.Position != endFieldPosition)
                {
                  WarningHelper.Warning($"Did not read expected amount of data while deserializing extra data. Expected {fieldLength}, Read {deserializer.Reader.BaseStream.Position - startFieldPosition}");
                  deserializer.Reader.BaseStream.Position = endFieldPosition;
                }
                continue;
              }
              
              WarningHelper.Warning($"Unknown field name {name} when deserializing type {HandledType}.");
            }
    
            // Unknown fields are skipped by jumping to their end position, which keeps older or
            // newer files readable.
            if (info == null)
            {
              deserializer.Reader.BaseStream.Position = endFieldPosition;
              continue;
            }
    
            var type = info.Field.FieldType;
            // Serializers that read to the end of the field rely on this position being set before
            // Read.
            deserializer.NextFieldPosition = endFieldPosition;
            var value = serializer.Read(reflection, deserializer, type);
    
            info.Field.SetValue(target, value);
          }
        }
        catch (Exception e)
        {
          WarningHelper.Warning($"Exception while deserializing field {name} on {HandledType}.\n{e}\n");
        }
  
        if (deserializer.Reader.BaseStream.Position != endFieldPosition)
        {
          WarningHelper.Warning($"Did not read expected amount of data while deserializing field {name} on {HandledType}. Expected {fieldLength}, Read {deserializer.Reader.BaseStream.Position - startFieldPosition}");
          deserializer.Reader.BaseStream.Position = endFieldPosition;
        }
      }
    }
    catch (Exception e)
    {
      WarningHelper.Warning($"Exception while deserializing type {HandledType}.\n{e}");
    }

    // The whole-object length is checked last, so a failure that ends the field loop early still
    // leaves the stream at the next object.
    if (deserializer.Reader.BaseStream.Position != startTypePosition + length)
    {
      WarningHelper.Warning($"Did not read expected amount of data while deserializing object. Expected {length}, Read {deserializer.Reader.BaseStream.Position - startTypePosition}");
      deserializer.Reader.BaseStream.Position = startTypePosition + length;
    }

    // Runs even when fields failed, so it may see a partly filled target.
    _afterDeserializeAction?.Invoke(deserializer, target);
    
    return target;
  }

  private Type? _extraDataType = null;
  private const string ExtraDataIdentifier = "";

  private Func<object, object?>? _getExtraDataFunc;

  public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
  {
    if (IsIgnored)
    {
      // Ignored types write a zero field count, which reads back as an untouched target.
      writer.Write7BitEncodedInt(0);
      return;
    }

    // Reference objects are written once per serializer unless marked DuplicatesOk; a repeat
    // writes an empty object, so shared references do not survive a round trip.
    if (!HandledType.IsValueType && !_duplicatesOk)
    {
      if (!serializer.Visited.Add(source))
      {
        WarningHelper.Warning($"Unmarked unmanaged field detected when serializing {HandledType}. {source}#{source.GetHashCode()} has been serialized before.");
        writer.Write7BitEncodedInt(0);
        return;
      }
    }

    // Fields are buffered first because both the count and the total byte length precede them in
    // the stream.
    using var ms = new MemoryStream();
    using var tempWriter = new ExtendedBinaryWriter(ms);
    var fieldCount = 0;
    
    foreach (var (name, info) in Info)
    {
      if (!info.IsManaged) continue;

      var value = info.Field.GetValue(source);
      var defaultValue = reflection.GetDefaultValue(info.Field.FieldType);
      
      // Fields equal to their type's default are not written; on read they keep whatever value the
      // target already has.
      if (Equals(value, defaultValue)) continue;
      
      Type type;
      if (value.GetType() == info.Field.FieldType)
      {
        type = info.Field.FieldType;
      }
      else
      {
        type = info.Field.FieldType;
      }
      
      // A runtime type differing from the declared field type goes through the interface handler,
      // which records the concrete type name.
      var handler = value.GetType() == type ? reflection.GetTypeHandler(type) : reflection.InterfaceTypeHandler;
      var typeCode = serializer.GetTypeCode(reflection, handler, type);

      // Type code 0 means no handler can write this type, so the field is dropped with a warning.
      if (typeCode == 0)
      {
        WarningHelper.Warning($"Unhandled type {type} on {name} in type {HandledType}.");
        continue;
      }

      try
      {
        serializer.WriteTypeCode(reflection, tempWriter , handler, type);
        if (serializer.Properties.CompactStrings)
        {
          var id = serializer.GetStringId(name);
          tempWriter.Write7BitEncodedInt(id);
        }
        else
        {
          tempWriter.Write(name);
        }
          
        // Each field carries its own length prefix, which the reader uses to skip or
        // resynchronise.
        serializer.WriteWithLengthPrefix(reflection, tempWriter, tempWriter => 
        {
          handler.Serialize(reflection, serializer, tempWriter, value);
        });
        fieldCount++;
      }
      catch (Exception e)
      {
        WarningHelper.Warning($"Exception while serializing field {name} with type {info.Field.FieldType} with value {value} with type {type} in type {HandledType}.\n{e}");
      }
    }

    if (_getExtraDataFunc != null)
    {
      var value = _getExtraDataFunc(source);
      var defaultValue = reflection.GetDefaultValue(_extraDataType!);

      if (!Equals(value, defaultValue))
      {
        var type = value!.GetType();
        ITypeHandler handler = reflection.GetTypeHandler(type);
        var typeCode = serializer.GetTypeCode(reflection, handler, type);

        if (typeCode == 0)
        {
          WarningHelper.Warning($"Unhandled type {type} on 'extra data' in type {HandledType}.");
        }
        else
        {
          try
          {
            serializer.WriteTypeCode(reflection, tempWriter, handler, type);
            
            if (serializer.Properties.CompactStrings)
            {
              var id = serializer.GetStringId(ExtraDataIdentifier);
              tempWriter.Write7BitEncodedInt(id);
            }
            else
            {
              tempWriter.Write(ExtraDataIdentifier);
            }
              
            serializer.WriteWithLengthPrefix(reflection, tempWriter, tempWriter => 
            {
              handler.Serialize(reflection, serializer, tempWriter, value);
            });
            fieldCount++;
          }
          catch (Exception e)
          {
            WarningHelper.Warning($"Exception while serializing field 'extra data' with type {_extraDataType} with value {value} with type {type} in type {HandledType}.\n{e}");
          }
        }
      }
    }

    writer.Write7BitEncodedInt(fieldCount);
    
    // An empty object is just the zero count, matching the early return when reading.
    if (fieldCount == 0) return;
    
    var bytes = ms.ToArray();
    writer.Write7BitEncodedInt(bytes.Length);
    writer.Write(bytes);
  }

  /// <summary>
  /// A new instance, built without running a constructor, whose managed fields hold clones of the
  /// source's values; unmanaged fields (back references, delegates) keep the same reference.
  /// </summary>
  public object? Clone(CandideReflection reflection, object source)
  {
    var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(HandledType);
    foreach (var info in Info.Values)
    {
      var value = info.Field.GetValue(source);
      info.Field.SetValue(clone, info.IsManaged ? reflection.Clone(value) : value);
    }

    return clone;
  }

  /// <summary>
  /// Copies every field value of the source into the target, sharing references.
  /// </summary>
  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    foreach (var info in Info.Values)
    {
      info.Field.SetValue(target, info.Field.GetValue(source));
    }
  }

  public bool CanHandle(CandideReflection reflection, Type type)
  {
    return true;
  }

  public byte GetTypeCode(CandideReflection reflection, SerializationProperties properties, Type type)
  {
    // Compact-string mode takes a separate code, because field names are then written as string
    // ids instead of inline strings.
    return properties.CompactStrings ? (byte)32 : TypeCode;
  }

  /// <summary>
  /// Registers a getter for data stored outside fields; it is written under the empty name and read
  /// back through SetExtraData.
  /// </summary>
  public GenericTypeHandler ExtraData<TType, TExtraData>(Func<TType, TExtraData?> getExtraData)
  {
    _getExtraDataFunc = source => getExtraData((TType)source);
    _extraDataType = typeof(TExtraData);
    return this;
  }
  
  public GenericTypeHandler SetExtraDataType<TExtraData>()
  {
    _extraDataType = typeof(TExtraData);
    return this;
  }

  private Action<CandideDeserializer, object?>? _afterDeserializeAction;

  public void AfterDeserialize<TType>(Action<CandideDeserializer, TType?> action)
  {
    _afterDeserializeAction = (deserializer, source) => action(deserializer, (TType)source);
  }
  
}
