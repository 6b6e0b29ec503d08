/*
 * Decides whether a construction footprint can be placed at a tile position, and builds a per-tile
 * map of the result for display. The space-level check combines the results of its tile areas.
 * Each area is checked against the tiles of the current world mode (exterior world tiles or
 * interior tiles), then against entities, then against world items. CalculateValidTiles writes
 * Valid, Obstructed or Invalid byte codes into the shared ValidTiles buffer and lists blocking
 * positions in BlockingEntityPositions. Both are overwritten by every call, so they must be read
 * after a call and before the next one. When the cheat flag is set, all placement requirements are
 * dropped.
 */
using System.Collections.Generic;
using Calratec.World;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models;
using Shared.Models.Construction;

namespace Calratec.GameModels.Helpers;

public static class ConstructionHelper {
  /// <summary>
  /// Row-major cell buffer indexed x + y * width. It starts with 256 cells and only grows, so cells
  /// past width * height of the last call hold leftover data.
  /// </summary>
  public static byte[] ValidTiles = new byte[16*16];
  
  /// <summary>
  /// Pixel-space positions of the crops and entities that blocked the last area passed to
  /// CalculateValidTiles. The list is cleared at the start of every call, including calls that
  /// return early.
  /// </summary>
  public static readonly List<Vector3> BlockingEntityPositions = new();
  
  /// <summary>
  /// Byte forms of the enum values, used as the cell values in ValidTiles.
  /// </summary>
  public const byte ValidTile = (byte)ConstructionValidEnum.Valid;
  public const byte ObstructedTile = (byte)ConstructionValidEnum.Obstructed;
  public const byte InvalidTile = (byte)ConstructionValidEnum.Invalid;
  
  /// <summary>
  /// In these checks, Obstructed comes from crops, team entities and world items. Invalid comes
  /// from position, bounds, terrain and other entities.
  /// </summary>
  public enum ConstructionValidEnum {
    Valid = 1,
    Obstructed = 2,
    Invalid = 3,
    MissingMaterials = 4
  }

  /// <summary>
  /// Returns Invalid at the first Invalid area without checking the rest. Otherwise it returns
  /// Obstructed if any area was obstructed, and Valid if none was. For example, areas giving Valid,
  /// Obstructed, Valid yield Obstructed. An empty Areas list yields Valid.
  /// </summary>
  public static ConstructionValidEnum IsValidConstructionPosition( ConstructionSpaceInfo spaceInfo,
                                                                   Point topLeftCornerTile ) {
    var result = ConstructionValidEnum.Valid;
    foreach ( var tileArea in spaceInfo.Areas ) {
      var tileResult = IsValidConstructionPosition( tileArea,topLeftCornerTile );
      if ( tileResult == ConstructionValidEnum.Invalid ) { return ConstructionValidEnum.Invalid; }
      if ( tileResult == ConstructionValidEnum.Obstructed ) { result = ConstructionValidEnum.Obstructed; }
    }
    return result;
  }
  
  /// <summary>
  /// Checks in this order: negative position, no requirements, world mode, terrain, entities, then
  /// world items. Any Invalid result returns at once. Obstructions only set the local flag, so an
  /// area can be Obstructed only if nothing later makes it Invalid.
  /// </summary>
  public static ConstructionValidEnum IsValidConstructionPosition( ConstructionTileArea tileArea,
                                                                   Point placedTopLeftPos ) {
    // The area's own offset is added to the placement point: placing at (10,4) an area located at
    // (1,2) checks from (11,6).
    var pos = placedTopLeftPos + tileArea.TileBounds.Location;
    if ( pos.X < 0 ) { return ConstructionValidEnum.Invalid; }
    if ( pos.Y < 0 ) { return ConstructionValidEnum.Invalid; }

    var requirements = tileArea.Requirements;
    // The negative-position checks above still apply under the cheat. After this line, an empty
    // requirement set returns Valid on the next line.
    if ( Cheats.IgnorePlacingRequirements ) { requirements = ConstructionSpaceInfo.PlacementRequirements.None; }

    if ( requirements == ConstructionSpaceInfo.PlacementRequirements.None ) { return ConstructionValidEnum.Valid; }

    if ( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireInterior ) &&
         WorldHandler.Mode != WorldHandler.WorldMode.Interior ) { return ConstructionValidEnum.Invalid; }

    if ( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireExterior ) &&
         WorldHandler.Mode != WorldHandler.WorldMode.Exterior ) { return ConstructionValidEnum.Invalid; }

    // Exclusive end corner: pos (11,6) with a 3x2 area gives (14,8), so the loops cover x 11 to 13
    // and y 6 to 7. The checks below reject an end equal to the array length, so an area that
    // reaches the last column or row is Invalid.
    var bounds = pos + new Point( tileArea.TileBounds.Width, tileArea.TileBounds.Height );

    var requireTerrain = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireTerrain );
    var allowCrops = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.AllowCrops );
    var obstructed = false;

    // Stone, soil, water and constructed-ground requirements are checked only in exterior mode.
    if ( WorldHandler.Mode == WorldHandler.WorldMode.Exterior ) {
      var tiles = ClientWorldTileHelper.GetTiles();
      if ( bounds.X >= tiles.GetLength( 0 ) ) { return ConstructionValidEnum.Invalid; }
      if ( bounds.Y >= tiles.GetLength( 1 ) ) { return ConstructionValidEnum.Invalid; }

      // A tile fails if its structure has NoBuild, unless the area allows crops and the structure
      // also carries AllowCrops.
      if ( requireTerrain ) {
        for ( var x = pos.X; x < bounds.X; x++ ) { 
          for ( var y = pos.Y; y < bounds.Y; y++ ) {
            var structureType = tiles[x, y].Structure;
            var structureFlags = TileDataBase.Structures[ (int)structureType ].Flags;
            if( structureFlags.HasFlags(StructureTileFlags.NoBuild) && (!allowCrops || !structureFlags.HasFlags(StructureTileFlags.AllowCrops))) {
              return ConstructionValidEnum.Invalid;
            }
          }
        }

        // A crop on a covered tile obstructs rather than invalidates. The break leaves only the
        // inner loop, but the flag is already set.
        for ( var x = pos.X; x < bounds.X; x++ ) {
          for ( var y = pos.Y; y < bounds.Y; y++ ) {
            var tilePoint = new Point(x, y);
            if ( GameState.Crops.ContainsKey( tilePoint ) ) {
              obstructed = true;
              break;
            }
          }
        }
      }
      
      // Else-if chain: only the first of Stone, Soil, Water and ConstructedGround in the
      // requirements is enforced.
      if ( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireStone ) ) {
        for ( var x = pos.X; x < bounds.X; x++ ) {
          for ( var y = pos.Y; y < bounds.Y; y++ ) {
            if ( tiles[x, y].Structure != WorldTile.StructureType.Stone ) { return ConstructionValidEnum.Invalid; }
          }
        }
      }else if( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireSoil ) ) {
        for ( var x = pos.X; x < bounds.X; x++ ) {
          for ( var y = pos.Y; y < bounds.Y; y++ ) {
            var tile = tiles[x, y];
            // Soil placement needs a ground with CanBuild and a structure without NoSoilBuild on
            // every tile.
            if (!TileDataBase.Grounds[(int)tile.Ground].Flags.HasFlags(GroundTileFlags.CanBuild)) { return ConstructionValidEnum.Invalid; }
            if (TileDataBase.Structures[(int)tile.Structure].Flags.HasFlags(StructureTileFlags.NoSoilBuild)) { return ConstructionValidEnum.Invalid; }
          }
        }
      }else if( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireWater ) ) {
        for ( var x = pos.X; x < bounds.X; x++ ) {
          for ( var y = pos.Y; y < bounds.Y; y++ ) {
            if ( tiles[x, y].Structure != WorldTile.StructureType.Water ) { return ConstructionValidEnum.Invalid; }
          }
        }
      }else if( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireConstructedGround ) ) {
        for ( var x = pos.X; x < bounds.X; x++ ) {
          for ( var y = pos.Y; y < bounds.Y; y++ ) {
            var tile = tiles[x, y];
            if (!TileDataBase.Grounds[(int)tile.Ground].Flags.HasFlags(GroundTileFlags.CanPaveBuild)) { return ConstructionValidEnum.Invalid; }
          }
        }
      }
    }else if ( WorldHandler.Mode == WorldHandler.WorldMode.Interior && InteriorWorldHandler.World.InteriorTiles != null ) {
      var tiles = InteriorWorldHandler.World.InteriorTiles;
      if ( bounds.X >= tiles.GetLength( 0 ) ) { return ConstructionValidEnum.Invalid; }
      if ( bounds.Y >= tiles.GetLength( 1 ) ) { return ConstructionValidEnum.Invalid; }

      // Hole covers need every tile to be a hole; every other interior placement needs all-dirt
      // tiles.
      if ( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireHoleCover ) ) {
        for ( var x = pos.X; x < bounds.X; x++ ) {
          for ( var y = pos.Y; y < bounds.Y; y++ ) {
            var tile = tiles[ x, y ];
            if ( tile != InteriorTile.Hole ) { return ConstructionValidEnum.Invalid; }
          }
        }
      }else {
        for ( var x = pos.X; x < bounds.X; x++ ) {
          for ( var y = pos.Y; y < bounds.Y; y++ ) {
            var tile = tiles[ x, y ];
            if ( tile != InteriorTile.Dirt ) { return ConstructionValidEnum.Invalid; }
          }
        }
      }
    }
    
    var obstructionEntities = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.ObstructionEntity );
    var requireEntities = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireEntity );
    var requireWorldItems = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.ObstructionWorldItem );
    // The footprint in pixel units, shrunk slightly so that things only touching its outer edge
    // are not picked up.
    var bounds2 = new RectangleF( pos.X, pos.Y, tileArea.TileBounds.Width, tileArea.TileBounds.Height ) * SharedGlobals.TileSize;
    bounds2.Inflate( -1.05f, -1.05f );

    if ( obstructionEntities || requireEntities || requireTerrain ) {
      var entities = WorldHandler.GetEntitiesTouchingRectangleArea( bounds2 );
      foreach ( var entity in entities ) {
        // Entities without collision are ignored unless they carry NoRemovalOnPlace.
        if( entity.NoEntityCollision && !entity.Mask.HasFlags(Component.NoRemovalOnPlace) ) { continue; }
        // Player-team and non-player-team entities can only obstruct; any other entity that
        // matches a flag makes the area Invalid.
        if ( entity.Mask.HasAnyFlag( Component.PlayerTeam | Component.NonPlayerTeam ) ) {
          if ( obstructionEntities ) { obstructed = true; }
          if ( requireTerrain && entity.Immovable ) { obstructed = true; }
        }else {
          if ( obstructionEntities ) { return ConstructionValidEnum.Invalid; }
          if ( requireEntities && entity.Mask.HasFlags( Component.Placeable ) ) { return ConstructionValidEnum.Invalid; }
          if ( requireTerrain && entity.Immovable ) { return ConstructionValidEnum.Invalid; }
        }
      }
    }
    
    // Only the item's position point is tested against the shrunk footprint.
    if ( requireWorldItems ) {
      foreach ( var clientWorldItemModel in GameState.WorldItems.Values ) {
        if ( bounds2.Contains( clientWorldItemModel.WorldItem.Position.ToVector2() ) ) { obstructed = true; break; }
      }
    }
    
    if ( !obstructed ) { return ConstructionValidEnum.Valid; }
    return ConstructionValidEnum.Obstructed;
  }

  /// <summary>
  /// Fills ValidTiles for a single area using the same rules as IsValidConstructionPosition,
  /// marking individual cells. It returns early, leaving the buffer from the previous call
  /// untouched, for a negative position, an area reaching the exterior tile array's end, an
  /// interior area reaching the interior array's end, or an empty requirement set. The exterior
  /// array is used for the first bounds check even in interior mode.
  /// </summary>
  public static void CalculateValidTiles( ConstructionTileArea tileArea,Point placedTopLeftPos ) {
    ConstructionHelper.BlockingEntityPositions.Clear();
    var pos = placedTopLeftPos + tileArea.TileBounds.Location;
    if ( pos.X < 0 ) { return; }
    if ( pos.Y < 0 ) { return; }
    var width = tileArea.TileBounds.Width;
    var height = tileArea.TileBounds.Height;

    var worldTiles = ClientWorldTileHelper.GetTiles();
    if ( pos.X + width >= worldTiles.GetLength( 0 ) ) { return; }
    if ( pos.Y + height >= worldTiles.GetLength( 1 ) ) { return; }
    
    var requirements = tileArea.Requirements;
    if ( Cheats.IgnorePlacingRequirements ) { requirements = ConstructionSpaceInfo.PlacementRequirements.None; }

    if ( requirements == ConstructionSpaceInfo.PlacementRequirements.None ) { return; }
    // Example: for width 3, cell (2,1) is at index 2 + 1 * 3 = 5.
    if ( width * height > ValidTiles.Length ) { ValidTiles = new byte[width * height]; }
    // Records whether a terrain pass has written every cell. If none did, the fill further down
    // sets all cells Valid before the entity and item passes.
    var useDefault = false;
    
    var requireTerrain = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireTerrain );
    var allowCrops = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.AllowCrops );

    if ( WorldHandler.Mode == WorldHandler.WorldMode.Exterior ) {
      // Marks each cell with the same NoBuild and AllowCrops rule used by the area check.
      if ( requireTerrain ) {
        useDefault = true;
        for ( var x = 0; x < width; x++ ) {
          for ( var y = 0; y < height; y++ ) {
            var worldTilePosX = pos.X + x;
            var worldTilePosY = pos.Y + y;
            var structureType = worldTiles[worldTilePosX, worldTilePosY].Structure;
            var structureFlags = TileDataBase.Structures[(int)structureType].Flags;
            if ( !structureFlags.HasFlags(StructureTileFlags.NoBuild) ) {
              ValidTiles[ x + y * width ] = ValidTile;
            }else if ( allowCrops && structureFlags.HasFlags(StructureTileFlags.AllowCrops) ) {
              ValidTiles[ x + y * width ] = ValidTile;
            }else {
              ValidTiles[ x + y * width ] = InvalidTile;
            }
          }
        }

        // A crop turns only non-Invalid cells into Obstructed. It records the crop's pixel
        // position: the tile corner times the tile size, plus half a tile, plus the crop's pixel
        // offset.
        for ( var x = 0; x < width; x++ ) {
          for ( var y = 0; y < height; y++ ) {
            var worldTilePosX = pos.X + x;
            var worldTilePosY = pos.Y + y;
            var tilePoint = new Point(worldTilePosX, worldTilePosY);
            if ( GameState.Crops.TryGetValue( tilePoint, out var clientCropModel ) ) {
              var index = x + y * width;
              if ( ValidTiles[ index ] != InvalidTile ) {
                ValidTiles[ index ] = ObstructedTile;
                ConstructionHelper.BlockingEntityPositions.Add( ( tilePoint.ToVector3Xy() * SharedGlobals.TileSize ) + ( SharedGlobals.TileSize2.ToVector3Xy() * 0.5f ) + clientCropModel.PixelOffset.ToVector3Xy() );
              }
            }
          }
        }
      }
      
      // Writes every cell, replacing whatever the terrain pass put there.
      if ( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireStone ) ) {
        useDefault = true;
        for ( var x = 0; x < width; x++ ) {
          for ( var y = 0; y < height; y++ ) {
            var worldTilePosX = pos.X + x;
            var worldTilePosY = pos.Y + y;
            ValidTiles[
              x + y * width] = ( worldTiles[worldTilePosX, worldTilePosY].Structure == WorldTile.StructureType.Stone ) ? ValidTile : InvalidTile;
            
          }
        }
      }else if( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireSoil ) ) {
        useDefault = true;
        for ( var x = 0; x < width; x++ ) {
          for ( var y = 0; y < height; y++ ) {
            var worldTilePosX = pos.X + x;
            var worldTilePosY = pos.Y + y;
            var tile = worldTiles[worldTilePosX, worldTilePosY];
            if (!TileDataBase.Grounds[(int)tile.Ground].Flags.HasFlags(GroundTileFlags.CanBuild)) { ValidTiles[x + y*width] = InvalidTile; continue; }
            if (TileDataBase.Structures[(int)tile.Structure].Flags.HasFlags(StructureTileFlags.NoSoilBuild)) { ValidTiles[x + y*width] = InvalidTile; continue; }
            ValidTiles[ x + y * width] = ValidTile;
          }
        }
      }else if( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireWater ) ) {
        useDefault = true;
        for ( var x = 0; x < width; x++ ) {
          for ( var y = 0; y < height; y++ ) {
            var worldTilePosX = pos.X + x;
            var worldTilePosY = pos.Y + y;
            ValidTiles[
              x + y * width] = ( worldTiles[worldTilePosX, worldTilePosY].Structure == WorldTile.StructureType.Water ) ? ValidTile : InvalidTile;
          }
        }
      }else if( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireConstructedGround ) ) {
        // If the terrain pass has not run, every cell is judged by CanPaveBuild alone. If it has
        // run, terrain-Invalid cells are kept, and each remaining cell, crop-Obstructed ones
        // included, is reset by CanPaveBuild.
        if ( !useDefault ) {
          useDefault = true;
          for ( var x = 0; x < width; x++ ) {
            for ( var y = 0; y < height; y++ ) {
              var worldTilePosX = pos.X + x;
              var worldTilePosY = pos.Y + y;
              var tile = worldTiles[worldTilePosX, worldTilePosY];
              if (!TileDataBase.Grounds[(int)tile.Ground].Flags.HasFlags(GroundTileFlags.CanPaveBuild)) { ValidTiles[x + y*width] = InvalidTile; continue; }
              ValidTiles[ x + y * width] = ValidTile;
            }
          }
        }else {
          for ( var x = 0; x < width; x++ ) {
            for ( var y = 0; y < height; y++ ) {
              var worldTilePosX = pos.X + x;
              var worldTilePosY = pos.Y + y;
              if ( ValidTiles[ x + y * width ] == InvalidTile ) { continue; }
              var tile = worldTiles[worldTilePosX, worldTilePosY];
              ValidTiles[ x + y * width] = TileDataBase.Grounds[(int)tile.Ground].Flags.HasFlags(GroundTileFlags.CanPaveBuild) ? ValidTile : InvalidTile;
            }
          }
        }
      }
    }else if ( WorldHandler.Mode == WorldHandler.WorldMode.Interior && InteriorWorldHandler.World.InteriorTiles != null ) {
      var tiles = InteriorWorldHandler.World.InteriorTiles;
      // Interior areas must also fit inside the interior array; returning here leaves the buffer
      // unchanged.
      if ( pos.X + width >= tiles.GetLength( 0 ) ) { return; }
      if ( pos.Y + height >= tiles.GetLength( 1 ) ) { return; }

      if( requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireHoleCover ) ) {
        useDefault = true;
        for ( var x = 0; x < width; x++ ) {
          for ( var y = 0; y < height; y++ ) {
            var tilePosX = pos.X + x;
            var tilePosY = pos.Y + y;
            ValidTiles[
              x + y * width] = ( tiles[tilePosX, tilePosY] == InteriorTile.Hole ) ? ValidTile : InvalidTile;
          }
        }
      }else{
        useDefault = true;
        for ( var x = 0; x < width; x++ ) {
          for ( var y = 0; y < height; y++ ) {
            var worldTilePosX = pos.X + x;
            var worldTilePosY = pos.Y + y;
            ValidTiles[
              x + y * width] = ( tiles[worldTilePosX, worldTilePosY] == InteriorTile.Dirt ) ? ValidTile : InvalidTile;
          }
        }
      }
    }
    
    // Areas with no terrain rule for the current mode start from all-Valid.
    if ( !useDefault ) {
      for ( var x = 0; x < width; x++ ) {
        for ( var y = 0; y < height; y++ ) {
          ValidTiles[ x + y * width] = ValidTile;
        }
      }
    }
    
    var obstructionEntities = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.ObstructionEntity );
    var requireEntities = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.RequireEntity );
    var requireWorldItems = requirements.HasFlags( ConstructionSpaceInfo.PlacementRequirements.ObstructionWorldItem );
    var bounds2 = new RectangleF( pos.X, pos.Y, tileArea.TileBounds.Width, tileArea.TileBounds.Height ) * SharedGlobals.TileSize;
    // This footprint is shrunk less than the one in IsValidConstructionPosition, so entities
    // nearer the edge are counted here.
    bounds2.Inflate( -.01f, -.01f );

    if ( obstructionEntities || requireEntities || requireTerrain ) {
      var entities = WorldHandler.GetEntitiesTouchingRectangleArea( bounds2 );
      foreach ( var entity in entities ) {
        // Only entities that can block are painted: any entity under the obstruction flag, or an
        // immovable one under the terrain requirement. RequireEntity alone marks nothing in this
        // method.
        if( !( obstructionEntities || ( requireTerrain && entity.Immovable ) ) ) { continue; }
        if( entity.NoEntityCollision && !entity.Mask.HasFlags(Component.NoRemovalOnPlace) ) { continue; }
        
        var obstructionValue = ObstructedTile;
        // Team entities paint Obstructed; all other entities paint Invalid.
        if ( !entity.Mask.HasAnyFlag( Component.PlayerTeam | Component.NonPlayerTeam ) ) { obstructionValue = InvalidTile; }
        
        ConstructionHelper.BlockingEntityPositions.Add( entity.Position );
            
        // An entity without a collidable shape covers a 1x1 pixel box at its position. The box is
        // turned into tile units relative to the area's origin. The start is truncated and the end
        // rounded up: a relative span of 2.3 to 3.6 tiles gives cells 2 and 3.
        var entityRect = new RectangleF(entity.Position.ToVector2(), new Vector2(1,1));
        if ( entity.Mask.HasFlags( Component.CollidableShape ) ) {
          entityRect = entity.Shape.GetBoundingBoxRectangle( entityRect.Position );
        }
        entityRect *= SharedGlobals.InverseTileSize;
        entityRect.X -= pos.X;
        entityRect.Y -= pos.Y;
        var xFrom = (int)entityRect.X;
        var yFrom = (int)entityRect.Y;
        var xTo = (int)float.Ceiling( entityRect.Right );
        var yTo = (int)float.Ceiling( entityRect.Bottom );
        
        for ( var y = yFrom; y < yTo; y++ ) {
          for ( var x = xFrom; x < xTo; x++ ) {
            // Covered cells outside the area are skipped, and Invalid cells are never softened to
            // Obstructed.
            if ( x < 0 || x >= width || y < 0 || y >= height ) { continue; }
            if ( ValidTiles[ x + y * width ] == InvalidTile ) { continue; }
            ValidTiles[ x + y * width ] = obstructionValue;
          }
        }
      }
    }
    
    if ( requireWorldItems ) {
      foreach ( var clientWorldItemModel in GameState.WorldItems.Values ) {
        if ( bounds2.Contains( clientWorldItemModel.WorldItem.Position.ToVector2() ) ) {
          // The item's tile is found by scaling its pixel position into tile units and truncating.
          // It is then shifted to be relative to the area's origin.
          var itemTile = ( clientWorldItemModel.WorldItem.Position.ToVector2() * SharedGlobals.InverseTileSize ).ToPoint();
          itemTile.X -= pos.X;
          itemTile.Y -= pos.Y;
          
          if ( itemTile.X < 0 || itemTile.X >= width || itemTile.Y < 0 || itemTile.Y >= height ) { continue; }
          
          if ( ValidTiles[ itemTile.X + ( itemTile.Y * width ) ] == InvalidTile ) { continue; }
          ValidTiles[ itemTile.X + ( itemTile.Y * width ) ] = ObstructedTile;
        }
      }
    }
  }
}
