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
    Decoration,
    Upgrade,

    // The same kinds under the names that the client uses: furniture and other placed objects are
    // entities, ground, floor and tile placing edit tiles.
    None = Undefined,
    Missing = Undefined,
    CreateBuilding = Building,
    Production = Building,
    Grid = Building,
    Furniture = Entity,
    Model = Entity,
    Structure = Entity,
    Single = Entity,
    Foundation = Entity,
    Ground = TileEdit,
    Tile = TileEdit,
    TilePlacing = TileEdit,
    BodySwap = TileEdit,
    Floor = TileEdit,
    Wall = Service,
}
