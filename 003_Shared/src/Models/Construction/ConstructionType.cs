namespace Shared.Models.Construction;

/// <summary>
/// Kinds of construction; Undefined is 0 and the default.
/// </summary>
public enum ConstructionType
{
    Undefined,
    Building,
    Entity,
    TileEdit,
    Service,
    Decoration
}
