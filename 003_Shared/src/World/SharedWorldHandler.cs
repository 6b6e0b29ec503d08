/*
 * Height rules for the tile grid, plus the loader that builds that grid from a Tiled map.
 * LoadWorldTilesFromTiledMap fills a WorldTile array from the ground and structure layers and
 * derives a per-tile sbyte height from each structure's data. GetHeightAtFloor reads those heights
 * to raise a running floor height for a position. For pit tiles (negative height),
 * GetPitTileHeight uses the neighbouring tiles to decide whether the exact point is rim at height
 * 0 or inside the pit. Positions are in world units, 16 per tile, and both arrays are indexed [x,
 * y].
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Shared.Models;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Tiled;
using Shared.Data;

namespace Shared.World;

public static class SharedWorldHandler
{
    /// <summary>
    /// Raises height, the highest floor found so far, to this tile's floor. It is left unchanged
    /// when the tile is above z or below the current value, so repeated calls keep the maximum.
    /// tilePos must lie inside both arrays, as nothing here checks bounds.
    /// </summary>
    public static void GetHeightAtFloor(WorldTile[,] worldTiles, sbyte[,] tileHeights, Vector2 position, float z, Point tilePos, Point worldSize, ref float height)
    {
        sbyte structureHeight = tileHeights[tilePos.X, tilePos.Y];
        if (structureHeight > z)
        {
            return;
        }
                        
        if (structureHeight < height)
        {
            return;
        }

        height = structureHeight;
                        
        // A pit point may sit on the rim at 0. If that rim is above z, the position is already
        // below it, so the pit's own height is used. E.g. pit -8, z -2, rim 0: height ends at -8.
        if (structureHeight < 0)
        {
            // The pit tile may have different rules based on its neighbors
            height = GetPitTileHeight(worldTiles, tileHeights, worldSize, position, tilePos, structureHeight);
                            
            if (height > z)
            {
                height = structureHeight;
            }
        }
    }
    
    /// <summary>
    /// Returns 0 when the point is on the rim of a pit tile, and the pit's own height otherwise.
    /// Each side is either open, where the neighbour counts as more pit and sets a bit (1 = +X, 2 =
    /// +Y, 4 = -X, 8 = -Y), or closed. A point within edgeSize of a closed side is rim at once.
    /// </summary>
    private static float GetPitTileHeight(WorldTile[,] worldTiles, sbyte[,] tileHeights, Point worldSize, Vector2 position, Point tilePos, sbyte tileHeight)
    {
        WorldTile tile = worldTiles[tilePos.X, tilePos.Y];

        StructureTileData tileData = TileDataBase.Structures[(byte)tile.Structure];

        bool notWalkableNextToCliffs = tileData.NotWalkableNextToCliffs;
        float edgeSize = tileData.PitEdgeSize;

        sbyte normalHeight = tileHeight;

        // Position relative to the tile's minimum corner, 0 to 16 on each axis; e.g. world X 37 on
        // tile X 2 gives 37 - 32 = 5.
        Vector2 position2 = position - (tilePos.ToVector2() * SharedGlobals.TileSize);

        int directionIndex = 0;

        // For ordinary pits, only neighbours that are pits count as open. The else branch, for
        // tiles flagged NotWalkableNextToCliffs, also counts raised neighbours, so only flat
        // ground at 0 closes a side. Sides are tested +X, +Y, -X, -Y, and the first closed side
        // the point is near returns 0.
        if (!notWalkableNextToCliffs)
        {
            // Only applies to adjacent pits
            if (tilePos.X + 1 < worldSize.X && tileHeights[(tilePos.X + 1), tilePos.Y]  < 0)
            {
                directionIndex |= 0b0001;
            }
            else if(position2.X >= SharedGlobals.TileSize - edgeSize)
            {
                // Hit pit straight on
                return 0;
            }
            
            if (tilePos.Y + 1 < worldSize.Y && tileHeights[tilePos.X, tilePos.Y + 1] < 0)
            {
                directionIndex |= 0b0010;
            }
            else if(position2.Y >= SharedGlobals.TileSize - edgeSize)
            {
                // Hit pit straight on
                return 0;
            }
            
            // These could be negative
            if (tilePos.X - 1 > 0 && tileHeights[tilePos.X - 1, tilePos.Y] < 0)
            {
                // Reached only for X - 1 >= 1, so a tile in column 1 treats column 0 as closed,
                // and column 0 never reads outside the array. The Y check below works the same
                // way.
                directionIndex |= 0b0100;
            }
            else if(position2.X <= edgeSize)
            {
                // Hit pit straight on
                return 0;
            }
            
            if (tilePos.Y - 1 > 0 && tileHeights[tilePos.X, tilePos.Y - 1] < 0)
            {
                directionIndex |= 0b1000;
            }
            else if(position2.Y <= edgeSize)
            {
                // Hit pit straight on
                return 0;
            }
        }
        else
        {
            // For trenches: Pits still apply to adjacent, but cliffs will now also apply to adjacent
            if (tilePos.X + 1 < worldSize.X && tileHeights[(tilePos.X + 1), tilePos.Y] != 0)
            {
                directionIndex |= 0b0001;
            }
            else if(position2.X >= SharedGlobals.TileSize - edgeSize)
            {
                // Hit pit straight on
                return 0;
            }
            
            if (tilePos.Y + 1 < worldSize.Y && tileHeights[tilePos.X, tilePos.Y + 1] != 0)
            {
                directionIndex |= 0b0010;
            }
            else if(position2.Y >= SharedGlobals.TileSize - edgeSize)
            {
                // Hit pit straight on
                return 0;
            }
            
            // These could be negative
            if (tilePos.X - 1 > 0 && tileHeights[tilePos.X - 1, tilePos.Y] != 0)
            {
                directionIndex |= 0b0100;
            }
            else if(position2.X <= edgeSize)
            {
                // Hit pit straight on
                return 0;
            }
            
            if (tilePos.Y - 1 > 0 && tileHeights[tilePos.X, tilePos.Y - 1] != 0)
            {
                directionIndex |= 0b1000;
            }
            else if(position2.Y <= edgeSize)
            {
                // Hit pit straight on
                return 0;
            }
        }
        
        // Every closed side is now at least edgeSize away, so the cases only trim diagonal areas
        // where two closed sides meet, or corners when all four sides are open. One open side,
        // opposite open sides or three open sides keep the pit height untouched.
        switch (directionIndex)
        {
            // No pits around
            case 0b0000:
                return normalHeight;
            
            // For T junctions, so for example one to the left is a pit
            // When its between the corners, it should be lower
            case 0b0001:
                return normalHeight;
            
            case 0b0010:
                return normalHeight;
            
            // +X and +Y are open, so the closed sides meet at corner (0,0), and X + Y up to 16 +
            // edgeSize is rim. With edgeSize 4, (6,6) gives 12 <= 20 and returns 0, while (12,12)
            // gives 24 and stays in the pit.
            case 0b0011:
                if (position2.X + position2.Y <= SharedGlobals.TileSize + edgeSize)
                {
                    return 0;
                }
                
                return normalHeight;
            
            case 0b0100:
                return normalHeight;
            
            case 0b0101:
                return normalHeight;
            
            // +Y and -X are open, and the test reduces to Y - X <= edgeSize, trimming toward
            // corner (16,0). With edgeSize 4, (12,2) is rim and (2,12) keeps the pit height.
            case 0b0110:
                // position2.Y <= SharedGlobals.TileSize - position2.X
                if (SharedGlobals.TileSize - position2.X + position2.Y <= SharedGlobals.TileSize + edgeSize)
                {
                    return 0;
                }
                
                return normalHeight;
            
            case 0b0111: 
                return normalHeight;
            
            case 0b1000:
                return normalHeight;
            
            // +X and -Y are open, and the closed sides meet at (0,16). Points within a fixed 4
            // units of either closed side, or with Y - X > -edgeSize, are rim. With edgeSize 4,
            // (8,6) gives -2 > -4 and returns 0, while (12,2) stays in the pit.
            case 0b1001:
                if (position2.X <= 4 || position2.Y >= SharedGlobals.TileSize - 4 || SharedGlobals.TileSize - position2.X + position2.Y > SharedGlobals.TileSize - edgeSize)
                {
                    return 0;
                }
                
                return normalHeight;
            
            case 0b1010:
                return normalHeight;
            
            case 0b1011:
                return normalHeight;
            
            // -X and -Y are open, and the closed sides meet at (16,16); X + Y >= 16 - edgeSize is
            // rim. With edgeSize 4, (8,8) returns 0 and (3,3) keeps the pit height.
            case 0b1100:
                // less than size - edgeSize
                if (position2.X + position2.Y >= SharedGlobals.TileSize - edgeSize)
                {
                    return 0;
                }
                
                return normalHeight;
            
            case 0b1101:
                return normalHeight;
                
            case 0b1110:
                return normalHeight;
                
            // All sides are open. Each diagonal neighbour that is not a pit (for
            // NotWalkableNextToCliffs tiles, only one at exactly 0) rounds its corner with a
            // quarter circle of radius edgeSize. With edgeSize 4 and a solid top-left corner,
            // (2,3) gives 4 + 9 = 13 <= 16 and returns 0, while (3,3) gives 18 and stays. Border
            // tiles skip this.
            case 0b1111:
                // Pit tiles that are right next to the edge must be edited manually because they cant check for extra information
                // With which are their 4 diagonal tiles, which would be +-1 / +-1
                if (tilePos.X > 0 && tilePos.X < worldSize.X - 1 && tilePos.Y > 0 && tilePos.Y < worldSize.Y - 1)
                {
                    // top left
                    sbyte cornerHeight = tileHeights[tilePos.X - 1, tilePos.Y - 1];
                    
                    // non-pit corner, raised tiles only count when walkable next to cliffs
                    if (cornerHeight >= 0 && (!notWalkableNextToCliffs || cornerHeight <= 0))
                    {
                        if (position2.X * position2.X + position2.Y * position2.Y <= edgeSize * edgeSize)
                        {
                            return 0;
                        }
                    }
                    
                    // top right
                    cornerHeight = tileHeights[tilePos.X + 1, tilePos.Y - 1];
                    
                    if (cornerHeight >= 0 && (!notWalkableNextToCliffs || cornerHeight <= 0))
                    {
                        if ((SharedGlobals.TileSize - position2.X) * (SharedGlobals.TileSize - position2.X) + position2.Y * position2.Y <= edgeSize * edgeSize)
                        {
                            return 0;
                        }
                    }
                    
                    // bottom left
                    cornerHeight = tileHeights[tilePos.X - 1, tilePos.Y + 1];
                    
                    if (cornerHeight >= 0 && (!notWalkableNextToCliffs || cornerHeight <= 0))
                    {
                        if (position2.X * position2.X + (SharedGlobals.TileSize - position2.Y) * (SharedGlobals.TileSize - position2.Y) <= edgeSize * edgeSize)
                        {
                            return 0;
                        }
                    }
                    
                    // bottom right
                    cornerHeight = tileHeights[tilePos.X + 1, tilePos.Y + 1];
                    
                    if (cornerHeight >= 0 && (!notWalkableNextToCliffs || cornerHeight <= 0))
                    {
                        if ((SharedGlobals.TileSize - position2.X) * (SharedGlobals.TileSize - position2.X) + (SharedGlobals.TileSize - position2.Y) * (SharedGlobals.TileSize - position2.Y) <= edgeSize * edgeSize)
                        {
                            return 0;
                        }
                    }
                }
                
                return normalHeight;
            
            default:
                return 0;
        }
    }
    
    /// <summary>
    /// Returns null when the map has neither a "ground" nor a "structure" tile layer. Layer ids are
    /// global: 0 means no tile, and the named tileset's FirstGid is subtracted to get the local
    /// index. That index is cast straight to the enum, so enum order must match tileset order; e.g.
    /// FirstGid 101 and id 105 give 4.
    /// </summary>
    public static (WorldTile[,] worldTiles, sbyte[,] tileHeights)? LoadWorldTilesFromTiledMap(TiledMap map, string mapName)
    {
        // Loop over all tiles using the tiledmap
        TileLayer groundLayer = map.GetLayer("ground") as TileLayer;
        TileLayer structureLayer = map.GetLayer("structure") as TileLayer;

        if (groundLayer == null && structureLayer == null)
        {
            return null;
        }
        
        int hTiles = map.HorizontalTiles;
        int vTiles = map.VerticalTiles;
        WorldTile[,] worldTiles = new WorldTile[hTiles, vTiles];
        
        if (groundLayer != null)
        {
            uint[] tiles = groundLayer.Tiles;
        
            // If the map lacks this tileset, the whole ground layer is ignored and every tile
            // keeps the array's default ground value.
            TileSetCollection.TileSetWrapper tileSet = map.TileSets.TileSets.FirstOrDefault(tileSet => tileSet.TileSet.Name == "world_tile_ground");

            // it was missing in the tileset
            if (tileSet != null)
            {
                // the next step gets the tile index, so its normal id - this first gid
                uint firstGid = (uint)tileSet.FirstGid;
            
                for (int y = 0; y < vTiles; y++)
                {
                    for (int x = 0; x < hTiles; x++)
                    {
                        // Layer data is row-major, x + y * hTiles, while the result is indexed [x,
                        // y].
                        uint tileIndex = tiles[x + y * hTiles];

                        // Wont warn it, because forgetting to set a ground tile is not exactly a variable that can be fixed
                        if (tileIndex == 0)
                        {
                            worldTiles[x, y].Ground = WorldTile.GroundType.None;
                            continue;
                        }
                    
                        // if there is no tile index warn and set it to empty air
                        if (tileIndex < firstGid || tileIndex >= firstGid + tileSet.TileSet.TileCount)
                        {
                            WarningHelper.Warning($"Invalid ground tile found when loading tiled map file {mapName}. Found {tileIndex} when expecting a number in the range {firstGid} - {firstGid + tileSet.TileSet.TileCount - 1}");
                            continue;
                        }
                    
                        tileIndex -= firstGid;
                    
                        // Set the ground
                        WorldTile.GroundType ground = (WorldTile.GroundType) tileIndex;
                        worldTiles[x, y].Ground = ground;
                    }
                }
            }
        }

        if (structureLayer != null)
        {
            uint[] tiles = structureLayer.Tiles;
        
            TileSetCollection.TileSetWrapper tileSet = map.TileSets.TileSets.FirstOrDefault(tileSet => tileSet.TileSet.Name == "world_tile_structure");

            // it was missing in the tileset, but thats the default state, so no warning here
            if (tileSet != null)
            {
                // the next step gets the tile index, so its normal id - this first gid
                uint firstGid = (uint)tileSet.FirstGid;
            
                for (int y = 0; y < vTiles; y++)
                {
                    for (int x = 0; x < hTiles; x++)
                    {
                        uint tileIndex = tiles[x + y * hTiles];

                        if (tileIndex == 0)
                        {
                            continue;
                        }
                    
                        // if there is no tile index warn and ignore
                        if (tileIndex < firstGid || tileIndex >= firstGid + tileSet.TileSet.TileCount)
                        {
                            WarningHelper.Warning($"Invalid structure tile found when loading tiled map file {mapName}. Found {tileIndex} when expecting a number in the range {firstGid} - {firstGid + tileSet.TileSet.TileCount - 1}");
                            continue;
                        }
                    
                        tileIndex -= firstGid;
                    
                        // Set the structure
                        WorldTile.StructureType structure = (WorldTile.StructureType) tileIndex;
                        worldTiles[x, y].Structure = structure;

                        // Tall structures also block the tiles behind them: height / 16 - 1 rows
                        // above are marked, capped by y so the loop stays on the map. Height 48
                        // marks rows y-1 and y-2; any height below 32 marks none.
                        sbyte height = TileDataBase.Structures[tileIndex].Height;
                        if (height > 0)
                        {
                            int heightTileOffset = height / SharedGlobals.TileSize - 1;

                            heightTileOffset = Math.Min(y, heightTileOffset);

                            for (int i = 1; i <= heightTileOffset; i++)
                            {
                                // Rows above were already handled earlier in the y loop, so a real
                                // structure there stays and only empty tiles get the filler.
                                if (worldTiles[x, y - i].Structure == WorldTile.StructureType.None)
                                {
                                    worldTiles[x, y - i].Structure = WorldTile.StructureType.BehindWallCollisionBlock;
                                }
                            }
                        }
                    }
                }
            }
        }

        // All ground tiles are non-pit, pits are structures
        sbyte[,] tileHeights = new sbyte[hTiles, vTiles];
        
        // Each height comes from the tile's structure entry, so tiles with no structure take the
        // height stored for StructureType.None, and filler tiles take the BehindWallCollisionBlock
        // height.
        for (int x = 0; x < hTiles; x++)
        {
            for (int y = 0; y < vTiles; y++)
            {
                tileHeights[x, y] = TileDataBase.Structures[(byte)worldTiles[x, y].Structure].Height;
            }
        }

        return (worldTiles, tileHeights);
    }
}
