/*
 * Clones and serializes generic Dictionary<TKey,TValue> instances. Clone deep-copies every key and
 * value through reflection.Clone into KeyValuePair entries and builds a new dictionary that keeps
 * the source's comparer. Serialize writes all keys as one array and then all values as a second
 * array, both through the shared ArraySerializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class DictionaryTypeHandler : ITypeHandler
{
  public byte TypeCode => 51;

  public readonly ArraySerializer ArraySerializer = new();

  public object Clone(CandideReflection reflection, object source)
  {
    var type = source.GetType();
    var dictionary = (IDictionary)source;
    var keysCollection = dictionary.Keys;

    // Index 0 is the key type and index 1 the value type; this holds because CanHandle admits only
    // Dictionary<,>.
    var keyType = type.GenericTypeArguments[0];
    var valueType = type.GenericTypeArguments[1];
    
    // Entries are cloned into a KeyValuePair array, which is then handed with the source's key
    // comparer to a dictionary constructor taking those entries; the dictionary type must have such a constructor.
    var entryType = typeof(KeyValuePair<,>).MakeGenericType(keyType, valueType);
    var newArray = Array.CreateInstance(entryType, keysCollection.Count);
    
    // The KeyValuePair(key, value) constructor activator is built once and then reused for every
    // entry.
    var entryConstructor = ReflectionHelper.GetActivator(entryType.GetConstructor(new[] { keyType, valueType })!);
    
    var i = 0;
    foreach (var key in keysCollection)
    {
      var entry = entryConstructor(reflection.Clone(key), reflection.Clone(dictionary[key]));
      newArray.SetValue(entry, i);
      
      i++;
    }
    
    // Keeping the comparer means, for example, that a case-insensitive string dictionary stays
    // case-insensitive in the clone.
    var comparer = type.GetProperty("Comparer")!.GetValue(source);
    var dictionaryConstructor = ReflectionHelper.GetActivator(type.GetConstructor(new[] { typeof(IEnumerable<>).MakeGenericType(entryType), typeof(IEqualityComparer<>).MakeGenericType(keyType) })!);
    return dictionaryConstructor(newArray, comparer);
  }

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
  {
    throw new NotImplementedException();
  }

  public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
  {
    var dictionary = (IDictionary)source;
    var keysCollection = dictionary.Keys;
    // Values are collected by looking up each key in turn, so the i-th value written lines up with
    // the i-th key written.
    var valuesList = new List<object>();
    foreach (var key in keysCollection)
    {
      // Null values are added as null.
      valuesList.Add(dictionary[key]!);
    }

    ArraySerializer.Write(reflection, serializer, writer, keysCollection);
    ArraySerializer.Write(reflection, serializer, writer, valuesList);
  }

  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    throw new NotImplementedException();
  }

  public bool CanHandle(CandideReflection reflection, Type type)
  {
    return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>);
  }
}
