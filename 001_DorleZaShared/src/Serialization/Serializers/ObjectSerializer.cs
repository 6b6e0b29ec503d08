/*
 * Reads a class or struct field by field through a GenericTypeHandler that fills a new instance;
 * Write throws NotImplementedException. Deserialize is shared with CompactObjectSerializer, which
 * passes compact as true. With no known type it skips the object's bytes and returns null.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.TypeHandlers;
using DorleZa.Shared.Storage;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class ObjectSerializer : ITypeSerializer
    {
        /// <summary>
        /// Static cache, shared by all CandideReflection instances, of generic handlers built when
        /// a type's registered handler is not a GenericTypeHandler, so each such type warns and
        /// gets a handler only once.
        /// </summary>
        private static Dictionary<Type, GenericTypeHandler> _backupGenericTypeHandlers = new();

        public byte TypeCode => 16;
        public Type Type => null;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            throw new NotImplementedException();
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return Deserialize(reflection, deserializer, type, false);
        }

        public static object Deserialize(CandideReflection reflection, CandideDeserializer deserializer, Type type, bool compact)
        {
            if (type == null)
            {
                WarningHelper.Warning("Tried to deserialize object but the type is unknown.");
                // Skip path: a size of 0 means nothing follows. Otherwise a second 7-bit length
                // gives the bytes to jump, so size 1 followed by length 12 advances 12 bytes.
                int size = deserializer.Reader.Read7BitEncodedInt();

                if (size > 0)
                {
                    int length = deserializer.Reader.Read7BitEncodedInt();
                    deserializer.Reader.BaseStream.Position += length;
                }

                return null;
            }
            else
            {
                var typeHandler = reflection.GetTypeHandler(type);

                // A nullable target is unwrapped, so Nullable<S> is read with the handler for S.
                if (typeHandler is NullableTypeHandler)
                {
                    var subType = type.GenericTypeArguments[0];
                    typeHandler = reflection.GetTypeHandler(subType);
                }

                var genericHandler = typeHandler as GenericTypeHandler;

                if (genericHandler == null)
                {
                    if (!_backupGenericTypeHandlers.TryGetValue(type, out genericHandler))
                    {
                        WarningHelper.Warning($"Incorrectly tried to deserialize type '{type.FullName}' via ObjectSerializer, but it should be handled by '{typeHandler.GetType().FullName}'. Making a generic type handler to handle it anyway.");
                        genericHandler = new GenericTypeHandler(reflection, type);
                        _backupGenericTypeHandlers.Add(type, genericHandler);
                    }
                }

                object target;

                // Types with a parameterless constructor are created through it, so their
                // initializers run; otherwise GetUninitializedObject makes an instance without
                // running any constructor.
                if (type.GetEmptyConstructor() != null)
                {
                    target = ReflectionHelper.CreateInstance(type);
                }
                else
                {
                    target = FormatterServices.GetUninitializedObject(type);
                }

                return genericHandler.Deserialize(reflection, deserializer, target, compact);
            }
        }
    }
}
