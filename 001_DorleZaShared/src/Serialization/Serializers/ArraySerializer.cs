/*
 * Writes a one-dimensional array, list or other enumerable as a 7-bit count. When the collection
 * is not empty, one element type code and then every element follow. Read reverses that layout
 * into an array of the target's element type. For a non-array target, it passes that array to a
 * constructor of the target that takes IEnumerable<T>. Write picks one handler for all elements.
 * It uses the element type's own handler when every item is non-null and exactly that type,
 * otherwise the interface handler. Read depends on Write's order: count, then type code, then
 * elements.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.TypeHandlers;
using DorleZa.Shared.Storage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class ArraySerializer : ITypeSerializer
    {
        /// <summary>
        /// Code that identifies this serializer; reflection.GetSerializer maps such a code back to
        /// a serializer when reading.
        /// </summary>
        public byte TypeCode => 49;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
        {
            var sourceType = source.GetType();
            Type elementType;

            if (sourceType.HasElementType)
            {
                elementType = sourceType.GetElementType();
            }
            else
            {
                // For a non-array type the first generic argument is taken, so List<int> gives
                // int; a non-generic collection falls back to object.
                elementType = sourceType.GetGenericArguments().FirstOrDefault() ?? typeof(object);
            }

            ICollection collection;

            // Arrays and ICollection implementations are used as they are, so Count needs no
            // enumeration; other enumerables are first copied into an object array.
            if (sourceType.IsArray)
            {
                collection = (ICollection)source;
            }
            else if (typeof(ICollection).IsAssignableFrom(sourceType))
            {
                collection = (ICollection)source;
            }
            else if (typeof(IEnumerable<object>).IsAssignableFrom(sourceType))
            {
                var objectEnumerable = (IEnumerable<object>)source;
                collection = objectEnumerable.ToArray();
            }
            else if (typeof(IEnumerable).IsAssignableFrom(sourceType))
            {
                var enumerable = (IEnumerable)source;
                collection = enumerable.Cast<object>().ToArray();
            }
            else
            {
                // An unsupported source still writes a zero count, so the stream stays readable:
                // Read treats a zero count as an empty collection and reads nothing more.
                WarningHelper.Warning($"Unhandled collection type {source.GetType()} was skipped.");
                writer.Write7BitEncodedInt(0);
                return;
            }

            writer.Write7BitEncodedInt(collection.Count);

            // An empty collection stops right after the count with no type code; Read mirrors this
            // by reading no type code when length is 0.
            if (collection.Count == 0)
            {
                return;
            }

            bool hasNull = false;
            bool needsInterfaceTypeHandler = false;

            // The scan stops at the first null, or at the first item whose runtime type differs
            // from elementType (for example a subclass instance in a list of its base type);
            // either case switches every element to reflection.InterfaceTypeHandler.
            foreach (object item in collection)
            {
                if (item == null)
                {
                    hasNull = true;
                    break;
                }

                if (item.GetType() != elementType)
                {
                    needsInterfaceTypeHandler = true;
                    break;
                }
            }

            ITypeHandler typeHandler;

            if (hasNull || needsInterfaceTypeHandler)
            {
                typeHandler = reflection.InterfaceTypeHandler;
            }
            else
            {
                typeHandler = reflection.GetTypeHandler(elementType);
            }

            // The type code is written once, before the elements, and Read reads it right after
            // the count.
            serializer.WriteTypeCode(reflection, writer, typeHandler, elementType);

            if (typeHandler == reflection.InvalidTypeHandler)
            {
                WarningHelper.Warning($"Unhandled type {elementType} when serializing enumerable type {sourceType}.");
            }
            else
            {
                // Every item goes through the same handler chosen above, in enumeration order,
                // which is the order Read fills the array.
                foreach (object item in collection)
                {
                    typeHandler.Serialize(reflection, serializer, writer, item);
                }
            }
        }

        /// <summary>
        /// Read mirrors Write: count, then for a non-empty collection one element type code and the
        /// elements. A null type means the target is unknown, so the elements are still read to
        /// move the stream past them, and null is returned.
        /// </summary>
        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            int length = deserializer.Reader.Read7BitEncodedInt();

            if (length == 0)
            {
                if (type == null)
                {
                    return null;
                }

                // With a zero count the result comes from reflection.GetEmptyCollectionInstance,
                // and no type code is read.
                return reflection.GetEmptyCollectionInstance(type);
            }
            else
            {
                byte elementTypeCode = deserializer.Reader.ReadByte();
                // The count is checked against a cap of one billion before any allocation; the
                // type code byte has already been consumed by then.
                if (length > 1000000000) throw new Exception($"Far too big array size {length} encountered during deserialization.");

                var typeHandler = reflection.GetSerializer(elementTypeCode);

                if (type == null)
                {
                    for (int i = 0; i < length; i++)
                    {
                        typeHandler.Read(reflection, deserializer, null);
                    }

                    WarningHelper.Warning($"Null return from array serializer, because we don't know the type of the array.");
                    return null;
                }

                Type elementType;

                if (type.HasElementType)
                {
                    elementType = type.GetElementType();
                }
                else
                {
                    elementType = type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                }

                var array = Array.CreateInstance(elementType, length);

                // Enum elements come back as their underlying value and are converted with
                // Enum.ToObject, so SetValue receives the enum type itself.
                if (elementType.IsEnum)
                {
                    for (int i = 0; i < length; i++)
                    {
                        var val = typeHandler.Read(reflection, deserializer, elementType);
                        array.SetValue(Enum.ToObject(elementType, val), i);
                    }
                }
                else
                {
                    for (int i = 0; i < length; i++)
                    {
                        var val = typeHandler.Read(reflection, deserializer, elementType);
                        array.SetValue(val, i);
                    }
                }

                // Non-array targets such as List<T> are built from the filled array through their
                // constructor taking IEnumerable<T>, found by reflection and invoked through
                // ReflectionHelper.GetActivator.
                if (type.IsArray)
                {
                    return array;
                }
                else
                {
                    var enumerableType = typeof(IEnumerable<>).MakeGenericType(elementType);
                    var contructor = type.GetConstructor(new Type[] { enumerableType });
                    var activator = ReflectionHelper.GetActivator(contructor);

                    return activator(array);
                }
            }
        }
    }
}
