/*
 * Rebuilds a dictionary-like generic type from two arrays read back to back with the shared
 * ArraySerializer: first all keys, then all values. Pairs are matched by index into
 * KeyValuePair<K,V> items. The target is then built through its constructor that takes an array of
 * those pairs. Write throws NotImplementedException.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Storage;
using System;
using System.Collections.Generic;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class DictionarySerializer : ITypeSerializer
    {
        public readonly ArraySerializer ArraySerializer = new ArraySerializer();

        public byte TypeCode => 51;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            throw new NotImplementedException();
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            if (type == null) return null;

            // GenericTypeArguments[0] and [1] are taken as the key and value types, so
            // Dictionary<string,int> gives string and int; a type with fewer generic arguments
            // throws here.
            var keyType = type.GenericTypeArguments[0];
            var keysArray = (Array)ArraySerializer.Read(reflection, deserializer, keyType.MakeArrayType());
            var length = keysArray.Length;

            var valueType = type.GenericTypeArguments[1];
            var valuesArray = (Array)ArraySerializer.Read(reflection, deserializer, valueType.MakeArrayType());

            var keyValueType = typeof(KeyValuePair<,>).MakeGenericType(keyType, valueType);
            var keyValueArray = Array.CreateInstance(keyValueType, length);

            var keyValueActivator = ReflectionHelper.GetActivator(keyValueType.GetConstructor(new Type[] { keyType, valueType }));

            for (int i = 0; i < keysArray.Length; i++)
            {
                var keyValue = keyValueActivator(keysArray.GetValue(i), valuesArray.GetValue(i));
                keyValueArray.SetValue(keyValue, i);
            }

            var enumerableActivator = ReflectionHelper.GetActivator(type.GetConstructor(new Type[] { keyValueArray.GetType() }));
            return enumerableActivator(keyValueArray);
        }
    }
}
