namespace DorleZa.Shared.Attributes;

/// <summary>
/// Marks a struct as an entity component, one of the parts an entity is built from.
/// </summary>
[AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class)]
public class EntityComponentAttribute : Attribute
{
}
