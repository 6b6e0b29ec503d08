namespace Calratec.Entities.Controllers.Other;

/// <summary>
/// What a geode holds, set by the entity's "content" parameter; Stone holds nothing.
/// </summary>
public enum GeodeType
{
    Stone,
    Copper,
    Iron,
    Gold,
    Cobalt,
    Diamond,
}
