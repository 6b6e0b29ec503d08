/*
 * Tile kinds for a town layout, numbered 0 to 19: walls, towers, gates, roads, paths, house parts
 * with four interior walls and four rooms, parks, grass and blocks behind walls.
 */
namespace ObteRa.World.Generation
{
    public enum TownTile
    {
        Empty = 0,
        CityWall = 1,
        CityTower = 2,
        CityGate = 3,
        RoadSide = 4,
        RoadMiddle = 5,
        Path = 6,
        HouseFoundation = 7,
        HouseWallExterior = 8,
        HouseWallInterior1 = 9,
        HouseWallInterior2 = 10,
        HouseWallInterior3 = 11,
        HouseWallInterior4 = 12,
        HouseRoom1 = 13,
        HouseRoom2 = 14,
        HouseRoom3 = 15,
        HouseRoom4 = 16,
        Park = 17,
        Grass = 18,
        BehindWallBlock = 19,
    }
}
