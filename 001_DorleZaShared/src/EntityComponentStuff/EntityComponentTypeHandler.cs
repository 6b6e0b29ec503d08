/*
 * Registers entity components with the serializer under type code 80, version 0. Cloning uses
 * EntityComponent.Copy, and writing goes to the writer's overload for EntityComponent. Reading
 * looks up the component name in EntityComponentsHelper to get a fresh copy of its template, then
 * fills IsActive and each named field from the stream. A length prefix on the whole component and
 * on each parameter lets the reader skip unknown components and parameters. The same prefixes let
 * it get back in step after a parameter reads too much, too little, or throws.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.TypeHandlers;

namespace DorleZa.Shared.EntityComponentStuff;

using Writer = Storage.ExtendedBinaryWriter;
using Reader = Storage.ExtendedBinaryReader;

public class EntityComponentTypeHandler : AbstractDynamicTypeHandler
{
    /// <summary>
    /// Has no initializer, so it holds false and unknown components are skipped without a warning.
    /// </summary>
    public static readonly bool WarnAboutMissingComponents;
    public override byte TypeCode => 80;
    public override int Version => 0;
    public override Type Type => typeof(EntityComponent);

    public EntityComponentTypeHandler() { }

    public override object? Clone(CandideReflection reflection, object? source)
    {
        return ((EntityComponent?)source)?.Copy();
    }

    public override object? CustomDeserialize(CandideReflection reflection, CandideDeserializer deserializer, object? target, int version)
    {
        // Only version 0 is understood; any other version stops the read with an exception.
        if (version != 0)
            throw new Exception("Unhandled entity component version.");
        var entityComponent = ReadEntityComponent(deserializer.Reader);

        return entityComponent;
    }

    public override void CustomSerialize(CandideReflection reflection, CandideSerializer serializer, Writer writer, object? source)
    {
        var component = (EntityComponent)source!;
        writer.Write(component);
    }

    static EntityComponent? ReadEntityComponent(Reader reader)
    {
        var componentName = reader.ReadString();
        // Byte count of everything after this prefix, used to jump over a component whose name is
        // not registered.
        var length = reader.Read7BitEncodedInt();
        if (!EntityComponentsHelper.TryGetComponent(componentName, out var component))
        {
            if (WarnAboutMissingComponents)
                WarningHelper.Warning("Unknown entity component " + componentName + " when reading entity component");
            // The caller receives null for an unknown component, with the stream already
            // positioned at the next entry.
            reader.BaseStream.Position += length;
            return null;
        }

        component.IsActive = reader.ReadBoolean();
        var parameterCount = reader.Read7BitEncodedInt();
        for (int i = 0; i < parameterCount; i++)
        {
            var paramName = reader.ReadString();
            // A length of 0 marks a parameter with no data; such a field keeps the value copied
            // from the registered template.
            var dataLength = reader.Read7BitEncodedInt();

            //Empty parameters
            if (dataLength == 0)
                continue;

            var startPosition = reader.BaseStream.Position;

            if (component.Fields.TryGetValue(paramName, out var entityField))
            {
                try
                {
                    entityField.Read(reader);
                    // For example, startPosition 100 with dataLength 8 expects the stream at 108;
                    // any other position is warned about and reset to 108, so the next parameter
                    // name is read from the right place.
                    if (startPosition + dataLength != reader.BaseStream.Position)
                    {
                        WarningHelper.Warning($"Entity parameter {component.Name}::{paramName} did not read expected amount of data. Read {reader.BaseStream.Position - startPosition}, expected {dataLength}.");
                        reader.BaseStream.Position = startPosition + dataLength;
                    }
                }
                catch (Exception e)
                {
                    // On a failed read the field falls back to its form default, stored as Value,
                    // and the stream moves to the parameter's end.
                    entityField.SetAndStoreDefaultValue();
                    WarningHelper.Warning($"Error when reading entity parameter {component.Name}::{paramName}. Read {reader.BaseStream.Position - startPosition}, expected {dataLength}. {e}");
                    reader.BaseStream.Position = startPosition + dataLength;
                }
            }
            else
            {
                WarningHelper.Warning($"Unknown entity parameter {component.Name}::{paramName} when reading entity component");
                // Parameters that the template does not define are skipped by their length.
                reader.BaseStream.Position += dataLength;
            }
        }

        return component;
    }
}
