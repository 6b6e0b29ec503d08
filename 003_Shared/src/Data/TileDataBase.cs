/*
 * Maps each ground and structure tile type to its data through two 256-slot arrays indexed by the
 * tile value as a byte. Clear empties both arrays. Each AddData overload then stores the loaded
 * entries and fills every slot still empty with a shared placeholder flagged PlaceholderData, so a
 * lookup after loading never finds null.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DorleZa.Shared.Helpers;
using Shared.Models;
using static Shared.Models.WorldTile;

namespace Shared.Data;

public static class TileDataBase
{
    public static readonly GroundTileData[] Grounds = new GroundTileData[256];
    public static readonly StructureTileData[] Structures = new StructureTileData[256];

    private static readonly GroundTileData NoGroundTileData = new GroundTileData
    {
        Tile = GroundType.Grass,
        PlaceholderData = true
    };
    private static readonly StructureTileData NoStructureTileData = new StructureTileData
    {
        Tile = StructureType.None,
        PlaceholderData = true
    };


    /// <summary>
    /// Call this before loading again: after AddData every slot is filled, so without clearing,
    /// each new entry would be reported as a duplicate.
    /// </summary>
    public static void Clear()
    {
        for (int i = 0; i < 256; i++)
        {
            Grounds[i] = null;
            Structures[i] = null;
        }
    }
    
    public static void AddData(List<GroundTileData> groundTileData)
    {
        foreach (GroundTileData data in groundTileData)
        {
            // The cast keeps the low 8 bits of the tile value, which selects one of the 256 slots.
            byte index = (byte)data.Tile;

            if (Grounds[index] != null)
            {
                ServerWarningHelper.Warning($"Duplicate data for ground tile '{data.Tile}' found when loading database.");
            }

            // Unlike the dictionary-based stores, a duplicate overwrites the earlier entry, so the
            // last one loaded wins.
            Grounds[index] = data;
        }

        for (int i = 0; i < 256; i++)
        {
            if (Grounds[i] == null)
                Grounds[i] = NoGroundTileData;
        }
    }

    public static void AddData(List<StructureTileData> structureTileData)
    {
        foreach (StructureTileData data in structureTileData)
        {
            byte index = (byte)data.Tile;

            if (Structures[index] != null)
            {
                ServerWarningHelper.Warning($"Duplicate data for structure tile '{data.Tile}' found when loading database.");
            }

            Structures[index] = data;
        }

        for (int i = 0; i < 256; i++)
        {
            if (Structures[i] == null)
                Structures[i] = NoStructureTileData;
        }
    }
}
