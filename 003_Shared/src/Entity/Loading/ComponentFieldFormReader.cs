using System.ComponentModel;
using System.Reflection;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.EntityComponentStuff;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework.Graphics;

namespace Shared.Entity.Loading;

/// <summary>
/// The value of one field of an entity component record (a collision shape, a health, stats ...),
/// of the field's type, written and read as the serializer writes that type.
/// </summary>
public class ComponentFieldFormReader(Type type) : IEntityForm
{
    private static readonly MethodInfo Serialize = typeof(CandideSerializer).GetMethods()
        .Single(method => method.Name == nameof(CandideSerializer.Serialize) && method.GetParameters()[1].ParameterType == typeof(ExtendedBinaryWriter));

    public event PropertyChangedEventHandler? PropertyChanged;

    private object? _value;

    public object? GetValue() => _value;

    public void SetValue(object? value)
    {
        _value = value;
    }

    public void SetDefault()
    {
    }

    public void Write(ExtendedBinaryWriter writer, object? value)
    {
        Serialize.MakeGenericMethod(type).Invoke(new CandideSerializer(), [CandideReflection.Instance, writer, value]);
    }

    public object? Read(ExtendedBinaryReader reader)
    {
        // The client's content loads a value's art (a sprite sheet); the server has none and reads it as null.
        var content = DorleZa.Shared.Content.Manager;
        var graphics = (content?.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService)?.GraphicsDevice;
        return new CandideDeserializer(graphics!, content!).Deserialize(CandideReflection.Instance, reader, type);
    }

    public void SetValueFromString(string value)
    {
        throw new NotSupportedException("A component field's value is only read from the doodad files.");
    }

    /// <summary>
    /// The records of the components that an entity system holds for each entity: each named as
    /// its type without a "Component" ending (Collision, Health, Stats, Gatherable ...), with a
    /// field for each field of the type.
    /// </summary>
    public static EntityComponent[] ComponentRecords()
    {
        return typeof(EntitySystem).GetFields()
            .Select(field => field.FieldType.GetElementType())
            .OfType<Type>()
            .Where(component => component.GetCustomAttribute<EntityComponentAttribute>() != null)
            .Distinct()
            .Select(component => new EntityComponent(component.Name.EndsWith("Component") ? component.Name[..^"Component".Length] : component.Name)
            {
                Fields = component.GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .ToDictionary(field => field.Name, field => new EntityComponentField(field.Name, new ComponentFieldFormReader(field.FieldType))),
            })
            .ToArray();
    }
}
