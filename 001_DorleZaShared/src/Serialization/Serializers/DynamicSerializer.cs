/*
 * Reads an object whose concrete type is named in the stream: two string-table ids for assembly
 * and type name, a 7-bit byte length, then the object's data. Both ids being zero means null, and
 * no further data follows. The type is resolved by name, and its handler fills an uninitialized
 * instance. If no dedicated handler is found or an exception is thrown, the length lets the reader
 * jump to the object's end, so the next value still lines up.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.TypeHandlers;
using DorleZa.Shared.Storage;
using System;
using System.Runtime.Serialization;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class DynamicSerializer : ITypeSerializer
    {
        public byte TypeCode => 80;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            throw new NotImplementedException();
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            int assemblyIndex = deserializer.Reader.Read7BitEncodedInt();
            int runtimeTypeIndex = deserializer.Reader.Read7BitEncodedInt();

            if (assemblyIndex == 0 && runtimeTypeIndex == 0)
            {
                return null;
            }
            else
            {
                string assemblyString = deserializer.GetStringFromId(assemblyIndex);
                string runtimeTypeString = deserializer.GetStringFromId(runtimeTypeIndex);

                int objectLength = deserializer.Reader.Read7BitEncodedInt();

                // The start is recorded after the length, so the expected end is
                // dynamicObjectStart + objectLength; for example, start 200 and length 40 end at
                // 240.
                long dynamicObjectStart = deserializer.Reader.BaseStream.Position;

                try
                {
                    var subType = reflection.GetTypeFromName(runtimeTypeString, assemblyString);
                    var typeHandler = reflection.GetTypeHandler(subType);

                    // A GenericTypeHandler result counts as having no dedicated handler: only a
                    // warning is logged and nothing is read, so the position check below skips the
                    // whole object.
                    if (typeHandler is GenericTypeHandler)
                    {
                        WarningHelper.Warning("Unable to find type handler while deserializing dynamic. Assembly '" + assemblyString + "', type full name '" + runtimeTypeString);
                    }
                    else
                    {
                        var result = typeHandler.Deserialize(reflection, deserializer, FormatterServices.GetUninitializedObject(subType));
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    WarningHelper.Warning($"Exception while deserializing dynamic. Assembly '{assemblyString}', type full name '{runtimeTypeString}'.\n{exception}");
                }

                if (deserializer.Reader.BaseStream.Position != dynamicObjectStart + objectLength)
                {
                    WarningHelper.Warning($"Did not read expected amount of data while deserializing dynamic. Expected {objectLength}, Read {deserializer.Reader.BaseStream.Position - dynamicObjectStart}");
                    deserializer.Reader.BaseStream.Position = dynamicObjectStart + objectLength;
                }
                return null;
            }
        }
    }
}
