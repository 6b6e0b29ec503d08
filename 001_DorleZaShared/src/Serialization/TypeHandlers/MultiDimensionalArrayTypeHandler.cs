/*
 * Clones and serializes variable-bound arrays such as int[,]. Clone makes a new array with the
 * same element type and the same length in each dimension, then places a clone of each source
 * element at the matching index. Stored reads and writes go through one shared
 * MultiDimensionalArraySerializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class MultiDimensionalArrayTypeHandler : ITypeHandler
{
  public byte TypeCode => 52;

  public object? Clone(CandideReflection reflection, object source)
  {
    if (source == null) return null;

    var type = source.GetType();
    var sourceArray = (Array)source;

    Type valueType;
    if (type.HasElementType)
    {
      valueType = type.GetElementType()!;
    }
    else
    {
      valueType = type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
    }

    // An int[2,3] source gives lengths {2,3}.
    var lengths = new int[sourceArray.Rank];
    for (var i = 0; i < sourceArray.Rank; i++)
    {
      lengths[i] = sourceArray.GetLength(i);
    }
    var newArray = Array.CreateInstance(valueType, lengths);
    var j = 0;
    var indices = new int[sourceArray.Rank];
    // Enumerating a multi-dimensional array visits elements with the last index changing fastest,
    // so the running count j can be turned back into per-dimension indices.
    foreach (var value in sourceArray)
    {
      var remainder = j;
      // Worked example with lengths {2,3} and j=4: d=1 gives 4%3=1 and remainder 1, then d=0 gives
      // 1%2=1. The result is [1,1], the fifth element in enumeration order.
      for (var d = sourceArray.Rank - 1; d >= 0; d--)
      {
        indices[d] = remainder % lengths[d];
        remainder /= lengths[d];
      }
      newArray.SetValue(reflection.Clone(value), indices);
      j++;
    }

    // CanHandle admits only array types, and those return here.
    if (type.IsArray) return newArray;

    var collectionType = typeof(IEnumerable<>).MakeGenericType(valueType);
    var constructorInfo = type.GetConstructor(new[] { collectionType });
    var constructorActivator = ReflectionHelper.GetActivator(constructorInfo!);

    return constructorActivator.Invoke(newArray);
  }

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
  {
    return ArraySerializer.Read(reflection, deserializer, target.GetType());
  }

  public readonly MultiDimensionalArraySerializer ArraySerializer = new();

  public void Serialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
  {
    ArraySerializer.Write(reflection, serializer, writer, source);
  }

  public void CopyFields(CandideReflection candideReflection, object target, object source)
  {
    throw new NotImplementedException();
  }

  public bool CanHandle(CandideReflection reflection, Type type)
  {
    return type.IsVariableBoundArray;
  }
}
