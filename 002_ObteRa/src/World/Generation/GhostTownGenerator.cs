using Shared.Data;
using Shared.Models;
using Ground = Shared.Models.WorldTile.GroundType;
using Structure = Shared.Models.WorldTile.StructureType;

namespace ObteRa.World.Generation;

/// <summary>
/// Lays out the ghost town around the middle of the world's ghost town center (else the world's
/// middle) as a square of town tiles: a city wall with towers and a gate in each side, a main road
/// from gate to gate each way, and between them lots parted by paths, each a park or a house (its
/// outer wall with a door, rooms parted by inner walls), grass elsewhere. SetWorldTilesFromTownTiles
/// then puts them into the world.
/// </summary>
public class GhostTownGenerator
{
    public const string CenterBiomeId = "biome:ghosttown_center";
    public const int TownSize = 96;
    public const int TowerSpacing = 16;
    public const int GateWidth = 4;
    /// <summary>
    /// A main road is RoadMiddle this wide with a RoadSide on each side of it.
    /// </summary>
    public const int RoadMiddleWidth = 2;
    public const int MinLotSize = 9;
    public const int MaxLotSize = 15;
    public const float ParkChance = 0.15f;

    public int Width;
    public int Height;
    public TownTile[] Tiles = [];
    /// <summary>
    /// The world tile of the town's top left tile.
    /// </summary>
    public Point TopLeft;
    public Color[] Colors = [];

    private Random _random = new();

    public void Generate(WorldGenerator worldGenerator, int seed, bool debugColors)
    {
        _random = new Random(seed);
        Width = Math.Min(TownSize, worldGenerator.Width);
        Height = Math.Min(TownSize, worldGenerator.Height);
        Tiles = new TownTile[Width * Height];
        int centerIndex = worldGenerator.BiomePlacements.FindIndex(placement => placement.Biome?.BaseId == CenterBiomeId);
        Vector2 center = centerIndex >= 0 ? worldGenerator.BiomePlacements[centerIndex].Center : new Vector2(worldGenerator.Width, worldGenerator.Height) / 2f;
        TopLeft = new Point(
            Math.Clamp((int)center.X - Width / 2, 0, worldGenerator.Width - Width),
            Math.Clamp((int)center.Y - Height / 2, 0, worldGenerator.Height - Height));

        Fill(1, 1, Width - 2, Height - 2, TownTile.Grass);
        int roadX = Width / 2 - RoadMiddleWidth / 2;
        int roadY = Height / 2 - RoadMiddleWidth / 2;
        Fill(roadX - 1, 1, RoadMiddleWidth + 2, Height - 2, TownTile.RoadSide);
        Fill(1, roadY - 1, Width - 2, RoadMiddleWidth + 2, TownTile.RoadSide);
        Fill(roadX, 1, RoadMiddleWidth, Height - 2, TownTile.RoadMiddle);
        Fill(1, roadY, Width - 2, RoadMiddleWidth, TownTile.RoadMiddle);

        // The four quarters between the wall and the roads, a path along their edges.
        int eastLeft = roadX + RoadMiddleWidth + 2;
        int southTop = roadY + RoadMiddleWidth + 2;
        BuildQuarter(3, 3, roadX - 5, roadY - 5);
        BuildQuarter(eastLeft, 3, Width - eastLeft - 3, roadY - 5);
        BuildQuarter(3, southTop, roadX - 5, Height - southTop - 3);
        BuildQuarter(eastLeft, southTop, Width - eastLeft - 3, Height - southTop - 3);
        BuildWall();

        if (debugColors)
        {
            Colors = Array.ConvertAll(Tiles, GetColor);
        }
    }

    /// <summary>
    /// Puts each town tile but the empty ones into the world's tiles, and the height of its
    /// structure into the world's heights.
    /// </summary>
    public void SetWorldTilesFromTownTiles()
    {
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                TownTile townTile = Tiles[x + y * Width];
                if (townTile == TownTile.Empty)
                {
                    continue;
                }

                var (ground, structure) = ToWorldTile(townTile);
                int worldX = TopLeft.X + x;
                int worldY = TopLeft.Y + y;
                ServerGameState.WorldTiles[worldX, worldY] = new WorldTile(ground, structure);
                ServerRunState.TileHeights[worldX, worldY] = TileDataBase.Structures[(int)structure]?.Height ?? 0;
            }
        }
    }

    public static (Ground Ground, Structure Structure) ToWorldTile(TownTile tile) => tile switch
    {
        TownTile.CityWall => (Ground.GhostTownStreetSide, Structure.GhostTownCityWall),
        TownTile.CityTower => (Ground.GhostTownStreetSide, Structure.GhostTownCityWallTower),
        TownTile.CityGate or TownTile.RoadMiddle => (Ground.GhostTownStreetMain, Structure.None),
        TownTile.RoadSide => (Ground.GhostTownStreetSide, Structure.None),
        TownTile.Path => (Ground.GhostTownGrass, Structure.FlagstonePath),
        TownTile.HouseFoundation => (Ground.GhostTownRoomFramed, Structure.None),
        TownTile.HouseWallExterior => (Ground.GhostTownRoomFramed, Structure.GhostTownHouseWallExterior),
        TownTile.HouseWallInterior1 => (Ground.GhostTownRoomFramed, Structure.GhostTownHouseWallInterior1),
        TownTile.HouseWallInterior2 => (Ground.GhostTownRoomFramed, Structure.GhostTownHouseWallInterior2),
        TownTile.HouseWallInterior3 => (Ground.GhostTownRoomFramed, Structure.GhostTownHouseWallInterior3),
        TownTile.HouseWallInterior4 => (Ground.GhostTownRoomFramed, Structure.GhostTownHouseWallInterior4),
        TownTile.HouseRoom1 => (Ground.GhostTownRoomFramed, Structure.None),
        TownTile.HouseRoom2 => (Ground.GhostTownRoomTileRound, Structure.None),
        TownTile.HouseRoom3 => (Ground.GhostTownRoomTileSquare, Structure.None),
        TownTile.HouseRoom4 => (Ground.GhostTownRoomTileSmallSquares, Structure.None),
        TownTile.Park => (Ground.GhostTownTallGrass, Structure.None),
        TownTile.BehindWallBlock => (Ground.GhostTownGrass, Structure.BehindWallCollisionBlock),
        _ => (Ground.GhostTownGrass, Structure.None),
    };

    /// <summary>
    /// The wall one tile in from the edge, a tower at each corner and every TowerSpacing tiles, a
    /// gate in the middle of each side; the tiles north of its east-west stretches (hidden behind
    /// it) are blocked.
    /// </summary>
    private void BuildWall()
    {
        for (int x = 1; x < Width - 1; x++)
        {
            foreach (int y in new[] { 1, Height - 2 })
            {
                Set(x, y, (x - 1) % TowerSpacing == 0 || x == Width - 2 ? TownTile.CityTower : TownTile.CityWall);
                Set(x, y - 1, TownTile.BehindWallBlock);
            }
        }

        for (int y = 1; y < Height - 1; y++)
        {
            foreach (int x in new[] { 1, Width - 2 })
            {
                Set(x, y, (y - 1) % TowerSpacing == 0 || y == Height - 2 ? TownTile.CityTower : TownTile.CityWall);
            }
        }

        Fill(Width / 2 - GateWidth / 2, 0, GateWidth, 2, TownTile.CityGate);
        Fill(Width / 2 - GateWidth / 2, Height - 3, GateWidth, 3, TownTile.CityGate);
        Fill(0, Height / 2 - GateWidth / 2, 2, GateWidth, TownTile.CityGate);
        Fill(Width - 2, Height / 2 - GateWidth / 2, 2, GateWidth, TownTile.CityGate);
    }

    /// <summary>
    /// Rows of lots of random sizes, a path between them and around the quarter, grass where no lot
    /// fits.
    /// </summary>
    private void BuildQuarter(int left, int top, int width, int height)
    {
        Fill(left - 1, top - 1, width + 2, height + 2, TownTile.Path);
        Fill(left, top, width, height, TownTile.Grass);
        for (int y = top; y + MinLotSize <= top + height;)
        {
            int lotHeight = Math.Min(_random.Next(MinLotSize, MaxLotSize + 1), top + height - y);
            for (int x = left; x + MinLotSize <= left + width;)
            {
                int lotWidth = Math.Min(_random.Next(MinLotSize, MaxLotSize + 1), left + width - x);
                if (_random.NextSingle() < ParkChance)
                {
                    Fill(x, y, lotWidth, lotHeight, TownTile.Park);
                }
                else
                {
                    BuildHouse(x, y, lotWidth, lotHeight);
                }

                Fill(x + lotWidth, y, 1, lotHeight, TownTile.Path);
                x += lotWidth + 1;
            }

            Fill(left, y + lotHeight, width, 1, TownTile.Path);
            y += lotHeight + 1;
        }
    }

    /// <summary>
    /// A house on its foundation: the outer wall with a door in the middle of its south side, the
    /// inside parted into up to four rooms by inner walls (of one kind for the house), each room's
    /// floor of its own kind, with a gap in each inner wall to pass through.
    /// </summary>
    private void BuildHouse(int left, int top, int width, int height)
    {
        Fill(left, top, width, height, TownTile.HouseFoundation);
        int wallLeft = left + 1, wallTop = top + 1, wallRight = left + width - 2, wallBottom = top + height - 2;
        Fill(wallLeft, wallTop, wallRight - wallLeft + 1, wallBottom - wallTop + 1, TownTile.HouseWallExterior);
        int splitX = _random.Next(2) == 0 ? -1 : (wallLeft + wallRight) / 2;
        int splitY = _random.Next(2) == 0 ? -1 : (wallTop + wallBottom) / 2;
        var innerWall = TownTile.HouseWallInterior1 + _random.Next(4);
        for (int y = wallTop + 1; y < wallBottom; y++)
        {
            for (int x = wallLeft + 1; x < wallRight; x++)
            {
                if (x == splitX || y == splitY)
                {
                    Set(x, y, innerWall);
                    continue;
                }

                int room = (x > splitX && splitX >= 0 ? 1 : 0) + (y > splitY && splitY >= 0 ? 2 : 0);
                Set(x, y, TownTile.HouseRoom1 + (room + (left + top) % 4) % 4);
            }
        }

        if (splitX >= 0)
        {
            Set(splitX, (wallTop + (splitY >= 0 ? splitY : wallBottom)) / 2, TownTile.HouseRoom1);
            if (splitY >= 0)
            {
                Set(splitX, (splitY + wallBottom) / 2, TownTile.HouseRoom1);
            }
        }

        if (splitY >= 0)
        {
            Set((wallLeft + (splitX >= 0 ? splitX : wallRight)) / 2, splitY, TownTile.HouseRoom1);
            if (splitX >= 0)
            {
                Set((splitX + wallRight) / 2, splitY, TownTile.HouseRoom1);
            }
        }

        Set((wallLeft + wallRight) / 2, wallBottom, TownTile.HouseRoom1);
    }

    private void Fill(int left, int top, int width, int height, TownTile tile)
    {
        for (int y = top; y < top + height; y++)
        {
            for (int x = left; x < left + width; x++)
            {
                Set(x, y, tile);
            }
        }
    }

    private void Set(int x, int y, TownTile tile)
    {
        if (x >= 0 && y >= 0 && x < Width && y < Height)
        {
            Tiles[x + y * Width] = tile;
        }
    }

    private static Color GetColor(TownTile tile) => tile switch
    {
        TownTile.Empty => Color.Transparent,
        TownTile.CityWall or TownTile.CityTower => Color.DarkSlateGray,
        TownTile.BehindWallBlock => Color.Black,
        TownTile.CityGate or TownTile.RoadMiddle => Color.Gray,
        TownTile.RoadSide => Color.DarkGray,
        TownTile.Path => Color.Tan,
        TownTile.HouseFoundation => Color.SandyBrown,
        TownTile.HouseWallExterior => Color.SaddleBrown,
        >= TownTile.HouseWallInterior1 and <= TownTile.HouseWallInterior4 => Color.Sienna,
        >= TownTile.HouseRoom1 and <= TownTile.HouseRoom4 => Color.Wheat,
        TownTile.Park => Color.DarkGreen,
        _ => Color.Green,
    };
}
