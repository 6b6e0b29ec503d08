/*
 * Writes a rectangular array of any rank as its rank and each dimension's length. When the array
 * holds elements, one element type code and every element follow. Read rebuilds an array of the
 * same shape. As in ArraySerializer, one handler serves all elements: the element type's own when
 * every item is non-null and exactly that type, else the interface handler. Elements follow the
 * array's enumeration order, which Read reproduces with an index counter.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Storage;
using System;
using System.Collections;
using System.Linq;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class MultiDimensionalArraySerializer : ITypeSerializer
    {
        public byte TypeCode => 52;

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
                elementType = sourceType.GetGenericArguments().FirstOrDefault() ?? typeof(object);
            }

            var collection = (ICollection)source;
            // The source is cast to Array; ICollection supplies Count, and Array supplies Rank and
            // GetLength.
            var array = (Array)source;

            // The shape goes first, so an empty array such as 3 by 0 still round-trips with its
            // dimensions even though no type code follows.
            writer.Write7BitEncodedInt(array.Rank);

            for (int i = 0; i < array.Rank; i++)
            {
                writer.Write7BitEncodedInt(array.GetLength(i));
            }

            if (collection.Count == 0)
            {
                return;
            }

            bool hasNull = false;
            bool needsInterfaceTypeHandler = false;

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

            serializer.WriteTypeCode(reflection, writer, typeHandler, elementType);

            if (typeHandler == reflection.InvalidTypeHandler)
            {
                WarningHelper.Warning($"Unhandled type {elementType} when serializing enumerable type {sourceType}.");
            }
            else
            {
                foreach (object item in collection)
                {
                    typeHandler.Serialize(reflection, serializer, writer, item);
                }
            }
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            // Rank and lengths come back in the order Write sent them; length is their product, so
            // 2 by 3 by 4 gives 24.
            int rank = deserializer.Reader.Read7BitEncodedInt();
            var dimensions = new int[rank];

            int length = 1;

            for (int i = 0; i < rank; i++)
            {
                var dimension = deserializer.Reader.Read7BitEncodedInt();
                dimensions[i] = dimension;
                length *= dimension;
            }

            // Any zero dimension makes length 0; the shape still builds an empty array of the
            // target element type, and no type code is read.
            if (length == 0)
            {
                if (type == null)
                {
                    return null;
                }

                return CreateEmptyCollectionInstance(type, dimensions);
            }
            else
            {
                byte elementTypeCode = deserializer.Reader.ReadByte();
                if (length > 1000000000) throw new Exception($"Far too big array size {length} encountered during deserialization, something has probably been misread.");

                var typeHandler = reflection.GetSerializer(elementTypeCode);

                // With no target type, the elements are still read and discarded so the stream
                // lines up for what follows.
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

                // Elements come in row-major order, the last index turning fastest, as Write
                // enumerates them; an enum element is read as its underlying value.
                var array = Array.CreateInstance(elementType, dimensions);
                var indices = new int[rank];
                bool isEnum = elementType.IsEnum;

                for (int n = 0; n < length; n++)
                {
                    var val = typeHandler.Read(reflection, deserializer, elementType);
                    array.SetValue(isEnum ? Enum.ToObject(elementType, val) : val, indices);

                    // Odometer step: the last index is incremented, and each index that reaches
                    // its length wraps to 0 and carries into the one before. In a 2 by 3 array,
                    // (0,2) becomes (1,0). After the last element the carry runs past index 0 and
                    // the loop ends.
                    for (int d = rank - 1; d >= 0 && ++indices[d] == dimensions[d]; d--)
                    {
                        indices[d] = 0;
                    }
                }

                return array;
            }
        }

        /// <summary>
        /// Builds an array with the given lengths. The element type comes from an array type or
        /// from the first generic argument, falling back to object.
        /// </summary>
        public static object CreateEmptyCollectionInstance(Type type, int[] lengths)
        {
            Type elementType;

            if (type.HasElementType)
            {
                elementType = type.GetElementType();
            }
            else
            {
                elementType = type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
            }

            var result = Array.CreateInstance(elementType, lengths);
            return result;
        }
    }
}
