using Calratec.World.AutoMesh;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Shared.Models;
using static Shared.Models.WorldTile;

namespace Calratec.World.AutoTile;

/// <summary>
/// How each ground and structure of the world tiles is drawn. Every kind has one rule, whose
/// sheets are named after it under media/autotiles/ (ground/grass, structures/desert_cliff, ...):
/// <list type="bullet">
/// <item>a ground is a 20-frame corners-and-sides sheet (the frame of each neighbour mask,
/// then the four sides with both their neighbours), spilling over lower grounds; its value is
/// its height order, the void below everything;</item>
/// <item>a cliff is a 16-frame sheet (one frame per corner mask) with the mesh of each frame,
/// desert cliffs from the desert meshes and all others from the plain block;</item>
/// <item>a pit or hole is a pit cliff: the same 16 frames and a pit bottom in frame 16;</item>
/// <item>a wall is a simple wall two tiles high: its top in frame 0, its left, middle and right
/// sides in frames 1 to 3, a pillar in frame 4;</item>
/// <item>a tall tree is a 16-frame corner sheet drawn over its neighbours;</item>
/// <item>everything else is a 16-frame sheet chosen by which sides join the same kind.</item>
/// </list>
/// </summary>
public class AutoTileRuleSet
{
    /// <summary>
    /// Frame i of a 20-frame corners-and-sides sheet is the piece of mask i (masks 0 to 15), then
    /// of the sides 1, 2, 4 and 8 with both neighbouring sides (masks 17, 18, 20, 24).
    /// </summary>
    private static readonly int[] CornersAndSidesMasks = [0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 17, 18, 20, 24];

    private static readonly int[] SixteenMasks = [0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15];

    private const int PitBottomFrame = 16;

    private readonly AutoTileRuleData[] _groundRules = new AutoTileRuleData[256];
    private readonly AutoTileRuleData[] _structureRules = new AutoTileRuleData[256];
    private readonly Dictionary<(GroundType, byte), AutoTileRuleData> _specialGroundRules = [];
    private readonly Dictionary<(StructureType, byte), AutoTileRuleData> _specialStructureRules = [];

    /// <summary>
    /// The rule that draws the tile's ground; special picks one of its variants (0 the plain
    /// one). Null when the ground is not drawn.
    /// </summary>
    public AutoTileRuleData? GetGroundRuleFor(WorldTile tile, byte special = 0)
    {
        if (special == 0) return _groundRules[(byte)tile.Ground];
        return _specialGroundRules.GetValueOrDefault((tile.Ground, special));
    }

    /// <summary>
    /// The rule that draws the tile's structure; special picks one of its variants (0 the plain
    /// one). Null when there is no structure or it is not drawn.
    /// </summary>
    public AutoTileRuleData? GetStructureRuleFor(WorldTile tile, byte special = 0)
    {
        if (special == 0) return _structureRules[(byte)tile.Structure];
        return _specialStructureRules.GetValueOrDefault((tile.Structure, special));
    }

    /// <summary>
    /// Adds a rule under its ground or structure and its special value, replacing the one there.
    /// </summary>
    public void Add(AutoTileRuleData rule)
    {
        if (rule.GroundType is { } ground)
        {
            if (rule.Special == 0) _groundRules[(byte)ground] = rule;
            else _specialGroundRules[(ground, rule.Special)] = rule;
        }

        if (rule.StructureType is { } structure)
        {
            if (rule.Special == 0) _structureRules[(byte)structure] = rule;
            else _specialStructureRules[(structure, rule.Special)] = rule;
        }
    }

    /// <summary>
    /// Builds every rule again, reading the sheets anew.
    /// </summary>
    public void Reload()
    {
        Array.Clear(_groundRules);
        Array.Clear(_structureRules);
        _specialGroundRules.Clear();
        _specialStructureRules.Clear();

        foreach (var ground in Enum.GetValues<GroundType>().Distinct())
        {
            Add(CreateGroundRule(ground));
        }

        foreach (var structure in Enum.GetValues<StructureType>().Distinct())
        {
            if (structure is StructureType.None or StructureType.NoCliffs) continue;
            Add(CreateStructureRule(structure));
        }
    }

    private static AutoTileRuleData CreateGroundRule(GroundType ground)
    {
        if (ground == GroundType.Void)
        {
            // The void under pits: an edge set that its pit walls draw their rims with, frame i
            // being the piece of type i.
            return new AutoTileRuleData
            {
                GroundType = ground,
                HeightOrder = -1f,
                Edge8Set = new AutoTile8EdgeSet(Sheet("ground", ground.ToString()), [0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14]),
            };
        }

        return new AutoTileRuleData
        {
            GroundType = ground,
            HeightOrder = (byte)ground,
            Tile16Set = new AutoTile16TileSet(Sheet("ground", ground.ToString()), CornersAndSidesMasks)
            {
                Type = AutoTile16TileSet.AutoTile16TileType.CornersAndSides
            },
        };
    }

    private static AutoTileRuleData CreateStructureRule(StructureType structure)
    {
        var name = structure.ToString();
        var sheet = Sheet("structures", name);
        var rule = new AutoTileRuleData { StructureType = structure, HeightOrder = 256 + (byte)structure };

        if (name.Contains("Pit") || structure == StructureType.Hole)
        {
            rule.CliffSet = new AutoTileCliffSet(sheet, CornerLookup(), GreenPlainsCliffMeshData.TilesheetFrameToMeshLookup, GreenPlainsCliffMeshData.Vertices,
                Vector3.Zero, sheet, [PitBottomFrame]);
        }
        else if (name.Contains("Cliff"))
        {
            var desert = name.StartsWith("Desert");
            rule.CliffSet = new AutoTileCliffSet(sheet, CornerLookup(),
                desert ? DesertCliffMeshData.TilesheetFrameToMeshLookup : GreenPlainsCliffMeshData.TilesheetFrameToMeshLookup,
                desert ? DesertCliffMeshData.Vertices : GreenPlainsCliffMeshData.Vertices);
        }
        else if (name.Contains("Wall") && structure != StructureType.WallWater)
        {
            rule.SimpleWallSet = new AutoTileSimpleWallSet(sheet, 2, [0], [1], [2], [3], [4]);
        }
        else if (name.StartsWith("TallTree"))
        {
            rule.Tile16Set = new AutoTile16TileSet(sheet, SixteenMasks) { Type = AutoTile16TileSet.AutoTile16TileType.AntiCorner };
        }
        else
        {
            rule.Tile16Set = new AutoTile16TileSet(sheet, SixteenMasks) { Type = AutoTile16TileSet.AutoTile16TileType.Neighbours };
        }

        return rule;
    }

    /// <summary>
    /// Corner mask i shows frame i.
    /// </summary>
    private static MultiTilePattern[] CornerLookup()
    {
        var lookup = new MultiTilePattern[32];
        for (var mask = 0; mask < lookup.Length; mask++)
        {
            lookup[mask] = new MultiTilePattern(mask % 16);
        }

        return lookup;
    }

    private static DorleZa.Shared.Graphics.SpriteSheet Sheet(string folder, string name)
    {
        return Content.AutoMetalAndNormal($"media/autotiles/{folder}/{SnakeCase(name)}", 16, 16);
    }

    /// <summary>
    /// DesertCliffAndPit becomes desert_cliff_and_pit.
    /// </summary>
    private static string SnakeCase(string name)
    {
        var builder = new System.Text.StringBuilder(name.Length + 8);
        for (var i = 0; i < name.Length; i++)
        {
            if (char.IsUpper(name[i]) && i > 0) builder.Append('_');
            builder.Append(char.ToLowerInvariant(name[i]));
        }

        return builder.ToString();
    }
}
