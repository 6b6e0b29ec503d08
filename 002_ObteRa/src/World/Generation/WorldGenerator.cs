using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.Exceptions;
using ObteRa.Game;
using ObteRa.Helpers;
using ObteRa.Models;
using ObteRa.ServerManagers;
using ObteRa.World.Generation.Biomes;
using Shared.Data;
using Shared.Models;
using Shared;
using RectangleF = DorleZa.Shared.Models.RectangleF;

namespace ObteRa.World.Generation;

/// <summary>
/// Makes the outside world of a new game, in steps: the noise maps every tile reads (ground,
/// structure and humidity noise at several scales, and the resources), the biome of each tile,
/// the tiles (each biome's tile generator, then its second pass), the heights, and the entities
/// (each biome's entity generator on the spots of a blue noise, one size per spot). All maps are
/// one value per tile, row by row (index x + y * Width). The difficulty of a tile grows with its
/// distance from the middle of the world.
/// </summary>
public class WorldGenerator
{
    /// <summary>
    /// Noise scale, in tiles, of the base octave; the octaves named 2 and 4 are two and four times
    /// coarser, Half and Quart two and four times finer.
    /// </summary>
    public const float BaseNoiseScale = 48f;
    /// <summary>
    /// How many tiles a biome spans about its center.
    /// </summary>
    public const float BiomeSize = 384f;
    public static readonly float[] EntitySpotSizes = [1f, 1f, 1f, 1.5f, 2f];

    public int Width;
    public int Height;
    /// <summary>
    /// The world's size is 1: a distance in tiles times this is a fraction of the world.
    /// </summary>
    public float TileToWorldScale;

    public float[] GroundValues = [];
    public float[] GroundValues2 = [];
    public float[] GroundValues4 = [];
    public float[] GroundValuesHalf = [];
    public float[] GroundValuesQuart = [];
    public float[] StructureValues = [];
    public float[] StructureValues2 = [];
    public float[] StructureValues4 = [];
    public float[] StructureValuesHalf = [];
    public float[] StructureValuesQuart = [];
    public float[] HumidityValues = [];
    public float[] HumidityValues2 = [];
    /// <summary>
    /// How rich in ores a tile is (X iron, Y copper), from 0 to 1.
    /// </summary>
    public Vector3[] ResourceValues = [];
    public BiomeInstance[] Biomes = [];
    public readonly List<BiomePlacement> BiomePlacements = new();
    public Vector2 VolcanoCenterTile;

    /// <summary>
    /// The spot of each tile: where on it an entity stands and how big it may be (0: none).
    /// </summary>
    public (Vector2 Position, float Size)[] EntitySpots = [];

    /// <summary>
    /// The places of interest decided on, by the tiles they take and the largest size these hold.
    /// </summary>
    public readonly List<(string Name, RectangleF TileBounds, PoiSize Size, string BiomeId, PoiLocationType LocationType, bool Flippable)> PoiTree = new();
    /// <summary>
    /// The squares that PoiServerManager.DecidePoiLocations looked at, kept or not.
    /// </summary>
    public readonly List<(RectangleF TileBounds, PoiSize Size)> PoiPotentialPositions = new();

    // Debug views of the maps, made when asked for.
    public Color[] Colors = [];
    public Color[] Terrain = [];
    public Color[] Humidity = [];
    public Color[] DifficultyColorMap = [];

    private readonly PerlinNoiseHelper _noise = new();
    private int _seed;

    /// <summary>
    /// Makes the whole world into ServerGameState; with debugColors the debug views as well.
    /// </summary>
    public void GenerateAll(GameConfig config, bool debugColors)
    {
        WorldGeneratorContext.WorldGenerator = this;
        WorldGeneratorContext.Random ??= new Random(config.WorldSeed);
        Progress(0.1f, "CreateWorld_GeneratingMaps");
        GenerateBaseMaps(config);
        Progress(0.4f, "CreateWorld_GeneratingTiles");
        GenerateTiles(config);
        CleanUpWorldTiles();
        SetupTileHeights();
        Progress(0.7f, "CreateWorld_GeneratingEntities");
        GenerateEntitySpots(config);
        GenerateEntities();
        if (debugColors)
        {
            GenerateDebugColors();
        }

        Progress(1f, "CreateWorld_Finished");
    }

    /// <summary>
    /// The noise maps, the biomes, the difficulties and the biome of each tile.
    /// </summary>
    public void GenerateBaseMaps(GameConfig config)
    {
        WorldGeneratorContext.WorldGenerator = this;
        _seed = config.WorldSeed;
        Width = Math.Max(1, config.WorldSize.X);
        Height = Math.Max(1, config.WorldSize.Y);
        TileToWorldScale = 1f / Math.Max(Width, Height);
        int count = Width * Height;

        GroundValues = Octave(count, 1f, 11);
        GroundValues2 = Octave(count, 2f, 12);
        GroundValues4 = Octave(count, 4f, 13);
        GroundValuesHalf = Octave(count, 0.5f, 14);
        GroundValuesQuart = Octave(count, 0.25f, 15);
        StructureValues = Octave(count, 1f, 21);
        StructureValues2 = Octave(count, 2f, 22);
        StructureValues4 = Octave(count, 4f, 23);
        StructureValuesHalf = Octave(count, 0.5f, 24);
        StructureValuesQuart = Octave(count, 0.25f, 25);
        HumidityValues = Octave(count, 4f, 31);
        HumidityValues2 = Octave(count, 2f, 32);
        ResourceValues = new ResourceDistributionGenerator().Generate(_seed, Width, Height, false);

        PlaceBiomes(config);
        CheckStop();
    }

    /// <summary>
    /// The tiles, each from the tile generator of its biome, then the second passes of the biomes
    /// that have one (repeated on the tiles a pass asks to see again).
    /// </summary>
    public void GenerateTiles(GameConfig config)
    {
        WorldGeneratorContext.WorldGenerator = this;
        var tiles = new WorldTile[Width, Height];
        for (uint y = 0; y < Height; y++)
        {
            for (uint x = 0; x < Width; x++)
            {
                uint i = x + y * (uint)Width;
                Biomes[i].BaseData.TileGenerator.SetWorldTile(x, y, i, tiles);
            }

            CheckStop();
        }

        var again = new List<(uint x, uint y)>();
        var next = new List<(uint x, uint y)>();
        for (uint y = 0; y < Height; y++)
        {
            for (uint x = 0; x < Width; x++)
            {
                uint i = x + y * (uint)Width;
                Biomes[i].BaseData.TileSecondPass?.SetWorldTile(x, y, i, tiles, again);
            }
        }

        while (again.Count > 0)
        {
            next.Clear();
            foreach (var (x, y) in again)
            {
                uint i = x + y * (uint)Width;
                Biomes[i].BaseData.TileSecondPass?.SetWorldTile(x, y, i, tiles, next);
            }

            (again, next) = (next, again);
        }

        ServerGameState.WorldTiles = tiles;
    }

    /// <summary>
    /// A structure tile with none of its kind on any of its four sides is too small to stand: it
    /// is taken away.
    /// </summary>
    public void CleanUpWorldTiles()
    {
        WorldTile[,] tiles = ServerGameState.WorldTiles;
        int width = tiles.GetLength(0);
        int height = tiles.GetLength(1);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                WorldTile.StructureType structure = tiles[x, y].Structure;
                if (structure == WorldTile.StructureType.None)
                {
                    continue;
                }

                bool alone = (x == 0 || tiles[x - 1, y].Structure != structure)
                             && (x == width - 1 || tiles[x + 1, y].Structure != structure)
                             && (y == 0 || tiles[x, y - 1].Structure != structure)
                             && (y == height - 1 || tiles[x, y + 1].Structure != structure);
                if (alone)
                {
                    tiles[x, y].Structure = WorldTile.StructureType.None;
                }
            }
        }
    }

    /// <summary>
    /// The height of each tile, from its structure.
    /// </summary>
    public void SetupTileHeights()
    {
        WorldTile[,] tiles = ServerGameState.WorldTiles;
        var heights = new sbyte[tiles.GetLength(0), tiles.GetLength(1)];
        for (int x = 0; x < heights.GetLength(0); x++)
        {
            for (int y = 0; y < heights.GetLength(1); y++)
            {
                heights[x, y] = TileDataBase.Structures[(int)tiles[x, y].Structure]?.Height ?? 0;
            }
        }

        ServerRunState.TileHeights = heights;
    }

    /// <summary>
    /// The spot of each tile, from a blue noise of the entity sizes: spots of big entities lie
    /// further apart.
    /// </summary>
    public void GenerateEntitySpots(GameConfig config)
    {
        BlueNoiseGenerator.GenerateFinal(Width, Height, EntitySpotSizes, config.WorldSeed, out float[] sizes);
        EntitySpots = new (Vector2, float)[Width * Height];
        Point tileSize = config.TileSize == Point.Zero ? new Point(FarmGame.WORLD_TILE_SIZE) : config.TileSize;
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                int i = x + y * Width;
                var position = new Vector2((x + 0.5f) * tileSize.X, (y + 0.5f) * tileSize.Y);
                EntitySpots[i] = (position, i < sizes.Length ? sizes[i] : 0f);
            }
        }
    }

    /// <summary>
    /// The entities of the spots, each from the entity generator of its tile's biome; a tile that
    /// has a structure gets none.
    /// </summary>
    public void GenerateEntities()
    {
        WorldGeneratorContext.WorldGenerator = this;
        WorldTile[,] tiles = ServerGameState.WorldTiles;
        for (uint y = 0; y < Height; y++)
        {
            for (uint x = 0; x < Width; x++)
            {
                uint i = x + y * (uint)Width;
                var (position, size) = EntitySpots[i];
                if (size <= 0f || tiles[x, y].Structure != WorldTile.StructureType.None)
                {
                    continue;
                }

                Biomes[i].BaseData.EntityGenerator.SpawnEntity(x, y, i, position, size);
            }

            CheckStop();
        }
    }

    /// <summary>
    /// Keeps a place of interest in the area, unless it overlaps one already kept; its size is the
    /// largest whose area fits in it (Tiny when none does).
    /// </summary>
    public bool TryAddPointOfInterest(string name, RectangleF area, string biomeId, PoiLocationType locationType, bool flippable)
    {
        foreach (var poi in PoiTree)
        {
            if (poi.TileBounds.Intersects(area))
            {
                return false;
            }
        }

        PoiSize size = Enum.GetValues<PoiSize>().LastOrDefault(size => PoiServerManager.GetAreaForSize(size) <= Math.Min(area.Width, area.Height));
        PoiTree.Add((name, area, size, biomeId, locationType, flippable));
        return true;
    }

    /// <summary>
    /// The biome that a key biome is made of; the Placeholder is none.
    /// </summary>
    public static string? GetKeyBiomeId(KeyBiomes keyBiome) => keyBiome switch
    {
        KeyBiomes.Town => BiomeIds.Plains,
        KeyBiomes.Desert => BiomeIds.Desert,
        KeyBiomes.Lake => BiomeIds.Lake,
        KeyBiomes.Volcano => BiomeIds.Volcanic,
        KeyBiomes.Forest => BiomeIds.Forest,
        _ => null,
    };

    /// <summary>
    /// One biome per region of about BiomeSize tiles, by its nearest center (the centers spread
    /// out at random over the world), drawn from the key biomes, the Town's in the region of the
    /// world's middle, where a new game spawns; a single biome when the config asks for one.
    /// </summary>
    private void PlaceBiomes(GameConfig config)
    {
        var random = new Random(_seed);
        BiomePlacements.Clear();
        List<string> biomeIds = config.SingleBiome ? [config.SingleBiomeId]
            : Enum.GetValues<KeyBiomes>().Select(GetKeyBiomeId).OfType<string>().ToList();
        int across = Math.Max(1, (int)MathF.Round(Width / BiomeSize));
        int down = Math.Max(1, (int)MathF.Round(Height / BiomeSize));
        for (int cy = 0; cy < down; cy++)
        {
            for (int cx = 0; cx < across; cx++)
            {
                var center = new Vector2((cx + 0.2f + 0.6f * random.NextSingle()) * Width / across,
                    (cy + 0.2f + 0.6f * random.NextSingle()) * Height / down);
                BiomePlacements.Add(new BiomePlacement { Biome = new BiomeInstance(biomeIds[random.Next(biomeIds.Count)]), Center = center });
            }
        }

        if (!config.SingleBiome)
        {
            int town = NearestPlacement(Width / 2, Height / 2);
            BiomePlacements[town] = BiomePlacements[town] with { Biome = new BiomeInstance(GetKeyBiomeId(KeyBiomes.Town)!) };
        }

        VolcanoCenterTile = BiomePlacements.FirstOrDefault(p => p.Biome.BaseId.Contains("volcan")).Center;
        if (VolcanoCenterTile == Vector2.Zero)
        {
            VolcanoCenterTile = new Vector2(Width, Height) * 0.5f;
        }

        Biomes = new BiomeInstance[Width * Height];
        ServerGameState.BiomeIds = new string[Width, Height];
        ServerGameState.Difficulties = new float[Width, Height];
        var middle = new Vector2(Width, Height) * 0.5f;
        float farthest = middle.Length();
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                int i = x + y * Width;
                BiomeInstance biome = BiomePlacements[NearestPlacement(x, y)].Biome;
                Biomes[i] = biome;
                ServerGameState.BiomeIds[x, y] = biome.BaseId;
                ServerGameState.Difficulties[x, y] = Vector2.Distance(new Vector2(x, y), middle) / farthest;
            }
        }
    }

    /// <summary>
    /// The index of the biome placement whose region holds the tile.
    /// </summary>
    private int NearestPlacement(int x, int y)
    {
        int i = x + y * Width;
        // The borders between biomes wander with the coarse structure noise.
        var point = new Vector2(x, y) + new Vector2(StructureValues4[i], HumidityValues2[i]) * BiomeSize * 0.15f;
        int nearestIndex = 0;
        float nearest = float.MaxValue;
        for (int index = 0; index < BiomePlacements.Count; index++)
        {
            float distance = Vector2.DistanceSquared(point, BiomePlacements[index].Center);
            if (distance < nearest)
            {
                nearest = distance;
                nearestIndex = index;
            }
        }

        return nearestIndex;
    }

    private void GenerateDebugColors()
    {
        int count = Width * Height;
        Colors = new Color[count];
        Terrain = new Color[count];
        Humidity = new Color[count];
        DifficultyColorMap = new Color[count];
        for (int i = 0; i < count; i++)
        {
            int x = i % Width;
            int y = i / Width;
            Colors[i] = Biomes[i].BaseData.Color;
            float ground = (GroundValues[i] + 1f) * 0.5f;
            Terrain[i] = new Color(ground, ground, ground);
            float humidity = (HumidityValues[i] + 1f) * 0.5f;
            Humidity[i] = new Color(0f, 0f, humidity);
            float difficulty = ServerGameState.Difficulties[x, y];
            DifficultyColorMap[i] = new Color(difficulty, 1f - difficulty, 0f);
        }
    }

    private float[] Octave(int count, float scale, int salt)
    {
        var values = new float[count];
        _noise.GenUniformGrid2D(values, 0, 0, Width, Height, 1f / (BaseNoiseScale * scale), _seed * 31 + salt);
        return values;
    }

    private static void Progress(float progress, string step)
    {
        CheckStop();
        WorldGeneratorContext.GeneratorProgressCallback?.Invoke(progress, step);
    }

    private static void CheckStop()
    {
        if (WorldGeneratorContext.StopGenerating)
        {
            throw new WorldGeneratorStopException();
        }
    }
}
