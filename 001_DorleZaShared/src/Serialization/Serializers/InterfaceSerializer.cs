/*
 * Reads a value declared as an interface by finding its concrete runtime type and letting that
 * type's serializer read the data. Two 7-bit indices into the deserializer's string table name the
 * assembly and type, and zero for both means null. Otherwise a type-code byte picks the handler.
 * Lookup failures and exceptions are logged as warnings and give null.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class InterfaceSerializer : ITypeSerializer
    {
        public byte TypeCode => 48;

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            throw new NotImplementedException();
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            int assemblyIndex = deserializer.Reader.Read7BitEncodedInt();
            int runtimeTypeIndex = deserializer.Reader.Read7BitEncodedInt();

            // A zero pair stands for a null reference, so no type code or payload follows it.
            if (assemblyIndex == 0 && runtimeTypeIndex == 0)
            {
                return null;
            }
            else
            {
                // The type code is read before the names are resolved, so the handler is known
                // even when the type cannot be found.
                byte runtimeTypeCode = deserializer.Reader.ReadByte();
                var typeHandler = reflection.GetSerializer(runtimeTypeCode);

                string assembly = deserializer.GetStringFromId(assemblyIndex);
                string runtimeType = deserializer.GetStringFromId(runtimeTypeIndex);

                try
                {
                    var subType = reflection.GetTypeFromName(runtimeType, assembly);

                    if (subType == null)
                    {
                        WarningHelper.Warning($"Unable to find type '{runtimeType}' in assembly '{assembly}' while deserializing interface");
                        // Read with no type, so the element's data is passed over and not left for the next read.
                        typeHandler.Read(reflection, deserializer, null);
                        return null;
                    }
                    else
                    {
                        var result = typeHandler.Read(reflection, deserializer, subType);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    // The stream is not rewound here, so the next read starts wherever the failing
                    // handler stopped.
                    WarningHelper.Warning($"Exception while deserializing interface. Assembly '{assembly}', type full name '{runtimeType}'.\n{exception}");
                    return null;
                }
            }
        }
    }
}
