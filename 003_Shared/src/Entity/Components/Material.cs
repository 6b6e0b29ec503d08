namespace Shared.Entity.Components;

/// <summary>
/// Surface material of an entity; the order sets the underlying int values.
/// </summary>
public enum Material
{
    Undefined,
    Armor,
    Metal,
    Wood,
    ThickWood,
    Grass,
    Flesh,
    Stone, // Also serves as leather
    Bone,
    Ethereal, // Pyzifax
    ControllerHandled
}
