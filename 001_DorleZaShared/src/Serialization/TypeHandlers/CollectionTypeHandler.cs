/*
 * Makes deep copies of, and serializes, single-dimension arrays and enumerable collection types,
 * with all stored reads and writes passed to one shared ArraySerializer. Clone turns the source
 * into an ICollection and clones each element through reflection.Clone into a new typed array.
 * Array sources get that array back. Any other type is rebuilt through its constructor that takes
 * IEnumerable<T>, or else is created empty and filled item by item. CanHandle accepts arrays that
 * are not variable-bound, and enumerable types that have an empty constructor and are not
 * dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class CollectionTypeHandler : ITypeHandler
{
  public byte TypeCode => 49;

  public object? Clone(CandideReflection reflection, object source)
  {
    if (source == null) return null;

    var type = source.GetType();
    ICollection sourceCollection;
    // Arrays and ICollection types already have a Count. Other enumerables are copied into an
    // object array first, so that the clone can be sized before it is filled.
    if (type.IsArray)
    {
      sourceCollection = (ICollection)source;
    }
    else if (typeof(ICollection).IsAssignableFrom(type))
    {
      sourceCollection = (ICollection)source;
    }
    else if (typeof(IEnumerable<object>).IsAssignableFrom(type))
    {
      var tempIterable = (IEnumerable<object>)source;
      sourceCollection = tempIterable.ToArray();
    }
    else if (typeof(IEnumerable).IsAssignableFrom(type))
    {
      var tempIterable = (IEnumerable)source;
      sourceCollection = tempIterable.Cast<object>().ToArray();
    }
    else
    {
      WarningHelper.Warning($"Unhandled collection type {source.GetType()} when cloning. Returning original reference.");
      return source;
    }

    Type valueType;
    // Examples: int[] gives int, List<string> has no element type and gives its first generic
    // argument string, and a non-generic type such as ArrayList falls back to object.
    if (type.HasElementType)
    {
      valueType = type.GetElementType()!;
    }
    else
    {
      valueType = type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
    }

    // The copy is typed with valueType, so it can be passed as IEnumerable<T> to the constructor
    // looked up below.
    var newArray = Array.CreateInstance(valueType, sourceCollection.Count);
    var i = 0;
    foreach (var value in sourceCollection)
    {
      newArray.SetValue(reflection.Clone(value), i);
      i++;
    }

    if (type.IsArray) return newArray;

    var collectionType = typeof(IEnumerable<>).MakeGenericType(valueType);
    // For List<string> this finds the List<string>(IEnumerable<string>) constructor, which is then
    // called with the cloned array.
    var constructorInfo = type.GetConstructor(new[] { collectionType });
    if (constructorInfo == null) return CloneThroughAdd(type, newArray, source);
    var constructorActivator = ReflectionHelper.GetActivator(constructorInfo!);

    return constructorActivator.Invoke(newArray);
  }

  // Types without a sequence constructor are created empty and filled through Add.
  private static object CloneThroughAdd(Type type, Array items, object source)
  {
    // The nonPublic flag set to true lets a non-public parameterless constructor be used as well.
    var instance = Activator.CreateInstance(type, true)!;
    if (instance is IList list)
    {
      foreach (var item in items) list.Add(item);
      return instance;
    }

    // This takes the first public one-parameter method named Add in reflection order; with several
    // overloads, that one is the method used.
    var addMethod = type.GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
    if (addMethod == null)
    {
      WarningHelper.Warning($"Unhandled collection type {type} when cloning. Returning original reference.");
      // The caller gets back the source instance itself, so the result shares its contents.
      return source;
    }

    foreach (var item in items) addMethod.Invoke(instance, new[] { item });
    return instance;
  }

  public object? Deserialize(CandideReflection reflection, CandideDeserializer deserializer, object target)
  {
    return ArraySerializer.Read(reflection, deserializer, target.GetType());
  }

  public readonly ArraySerializer ArraySerializer = new();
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
    // Variable-bound arrays such as int[,] are rejected here and go to
    // MultiDimensionalArrayTypeHandler.
    if (type.IsArray) return !type.IsVariableBoundArray;
    
    // Any IDictionary is rejected, including dictionary types other than Dictionary<,>.
    return ReflectionHelper.GetEmptyConstructor(type) != null 
           && !typeof(IDictionary).IsAssignableFrom(type) 
           && (typeof(ICollection).IsAssignableFrom(type) || typeof(IEnumerable<object>).IsAssignableFrom(type) || typeof(IEnumerable).IsAssignableFrom(type));
  }
}
