/*
 * Writes ground and structure types into a tile grid and keeps the matching sbyte height grid in
 * step, where each height is the Height of the tile's structure in TileDataBase. The two
 * FillRectangle overloads read the global tiles, biome ids and heights and pass them to
 * FillRectangleShared, which also accepts other arrays. SetTile changes a single tile in the
 * global state. BiomeBaseGround makes each tile take its variable ground tile or its biome's base
 * ground, and RoadTop changes only grounds that define a variable road tile.
 */
using ObteRa.Models;
using Microsoft.Xna.Framework;

namespace ObteRa.ServerControllers
{
	public static class WorldTilesServerController
	{
		/// <summary>
		/// The height-changed result from FillRectangleShared is discarded here.
		/// </summary>
		public static void FillRectangle(Rectangle tileBounds, Shared.Models.WorldTile worldTile)
		{
			Shared.Models.WorldTile[,] worldTiles = ServerGameState.WorldTiles;
			sbyte[,] worldHeights = ServerRunState.TileHeights;
			string[,] biomes = ServerGameState.BiomeIds;

			FillRectangleShared(tileBounds, worldTile, worldTiles, biomes, worldHeights);
		}

		public static void FillRectangle(Rectangle tileBounds, Shared.Models.WorldTile.GroundType? ground = null, Shared.Models.WorldTile.StructureType? structure = null)
		{
			sbyte[,] worldHeights = ServerRunState.TileHeights;
			Shared.Models.WorldTile[,] worldTiles = ServerGameState.WorldTiles;
			string[,] biomes = ServerGameState.BiomeIds;

			FillRectangleShared(tileBounds, ground, structure, worldTiles, biomes, worldHeights);
		}

		/// <summary>
		/// A null argument leaves that layer unchanged, and the height is updated only when a
		/// structure is given. Positions are not checked, so an out-of-range point throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static void SetTile(Point tilePosition, Shared.Models.WorldTile.GroundType? groundType, Shared.Models.WorldTile.StructureType? structureType = null)
		{
			if (groundType != null)
				ServerGameState.WorldTiles[tilePosition.X, tilePosition.Y].Ground = groundType.Value;

			if (structureType != null)
			{
				ServerGameState.WorldTiles[tilePosition.X, tilePosition.Y].Structure = structureType.Value;
				ServerRunState.TileHeights[tilePosition.X, tilePosition.Y] = Shared.Data.TileDataBase.Structures[(int)structureType].Height;
			}
		}

		/// <returns>Returns true if the height difference is changed</returns>
		public static bool FillRectangleShared(Rectangle tileBounds, Shared.Models.WorldTile.GroundType? ground, Shared.Models.WorldTile.StructureType? structure, Shared.Models.WorldTile[,] worldTiles, string[,] biomes, sbyte[,] worldHeights)
		{
			bool heightDifference = false;

			if (ground != null)
			{
				var groundType = ground.GetValueOrDefault();

				// When both ground and structure are given, the call forwards to the whole-tile
				// overload, which also reports the height change.
				if (structure != null)
				{
					var tile = new Shared.Models.WorldTile
					{
						Ground = groundType,
						Structure = structure.GetValueOrDefault(),
					};

					return FillRectangleShared(tileBounds, tile, worldTiles, biomes, worldHeights);
				}

				// if we are filling anything with the blank ground, we need to figure out what the biome default ground should be, can't use a cross sheet placement
				if (groundType == Shared.Models.WorldTile.GroundType.BiomeBaseGround)
				{
					// The loops cover Left to Right and Top to Bottom, excluding the right and
					// bottom edges, so Rectangle(10,20,3,2) touches 6 tiles and a zero-size
					// rectangle touches none. The arrays are indexed [x, y].
					for (var j = tileBounds.Top; j < tileBounds.Bottom; j++)
					{
						for (var i = tileBounds.Left; i < tileBounds.Right; i++)
						{
							var currentGround = worldTiles[i, j].Ground;

							// keep existing road top tile if exists
							if (Shared.Data.TileDataBase.Grounds[(int)currentGround].VariableGroundTile is Shared.Models.WorldTile.GroundType variableGround)
							{
								worldTiles[i, j].Ground = variableGround;
							}
							else
							{
								// Each tile reads its own biome id, so a rectangle that crosses
								// biomes gets a mix of base grounds.
								worldTiles[i, j].Ground = Database.BiomeDataBase.GetBiomeDataOrDefault(biomes[i, j]).BaseGround;
							}
						}
					}
				}
				else if (groundType == Shared.Models.WorldTile.GroundType.RoadTop)
				{
					// The value RoadTop itself is never written. A tile whose current ground has
					// no variable road tile keeps that ground.
					for (var j = tileBounds.Top; j < tileBounds.Bottom; j++)
					{
						for (var i = tileBounds.Left; i < tileBounds.Right; i++)
						{
							var currentGround = worldTiles[i, j].Ground;

							// keep existing road top tile if exists
							if (Shared.Data.TileDataBase.Grounds[(int)currentGround].VariableRoadTile is Shared.Models.WorldTile.GroundType variableGround)
							{
								worldTiles[i, j].Ground = variableGround;
							}
						}
					}
				}
				else
				{
					// Every other ground type is written as given.
					for (var j = tileBounds.Top; j < tileBounds.Bottom; j++)
					{
						for (var i = tileBounds.Left; i < tileBounds.Right; i++)
						{
							worldTiles[i, j].Ground = groundType;
						}
					}
				}
			}

			// The structure pass runs after the ground pass. heightDifference becomes true if any
			// tile's old height differs from the new structure height; for example, one tile at
			// height 1 in a fill with height 0 sets it.
			if (structure != null)
			{
				var structureType = structure.GetValueOrDefault();

				sbyte structureHeight = Shared.Data.TileDataBase.Structures[(int)structureType].Height;
				//set structure
				for (var j = tileBounds.Top; j < tileBounds.Bottom; j++)
				{
					for (var i = tileBounds.Left; i < tileBounds.Right; i++)
					{
						worldTiles[i, j].Structure = structureType;
						if (worldHeights[i, j] != structureHeight)
							heightDifference = true;
						worldHeights[i, j] = structureHeight;
					}
				}
			}

			// A fill with only a ground returns false, because the heights are not touched.
			return heightDifference;

		}

		/// <summary>
		/// The structure height is looked up once. All three branches write the same structure and
		/// height, and they differ only in how the ground is chosen.
		/// </summary>
		public static bool FillRectangleShared(Rectangle tileBounds, Shared.Models.WorldTile worldTile, Shared.Models.WorldTile[,] worldTiles, string[,] biomes, sbyte[,] worldHeights)
		{
			sbyte structureHeight = Shared.Data.TileDataBase.Structures[(int)worldTile.Structure].Height;
			bool heightDifference = false;

			// if we are filling anything with the blank ground, we need to figure out what the biome default ground should be, can't use a cross sheet placement
			if (worldTile.Ground == Shared.Models.WorldTile.GroundType.BiomeBaseGround)
			{
				for (var j = tileBounds.Top; j < tileBounds.Bottom; j++)
				{
					for (var i = tileBounds.Left; i < tileBounds.Right; i++)
					{
						var currentGround = worldTiles[i, j].Ground;

						// keep existing road top tile if exists
						if (Shared.Data.TileDataBase.Grounds[(int)currentGround].VariableGroundTile is Shared.Models.WorldTile.GroundType variableGround)
						{
							worldTiles[i, j].Ground = variableGround;
						}
						else
						{
							worldTiles[i, j].Ground = Database.BiomeDataBase.GetBiomeDataOrDefault(biomes[i, j]).BaseGround;
						}

						worldTiles[i, j].Structure = worldTile.Structure;
						if (worldHeights[i, j] != structureHeight)
							heightDifference = true;
						worldHeights[i, j] = structureHeight;
					}
				}
			}
			else if (worldTile.Ground == Shared.Models.WorldTile.GroundType.RoadTop)
			{
				for (var j = tileBounds.Top; j < tileBounds.Bottom; j++)
				{
					for (var i = tileBounds.Left; i < tileBounds.Right; i++)
					{
						var currentGround = worldTiles[i, j].Ground;

						// keep existing road top tile if exists
						if (Shared.Data.TileDataBase.Grounds[(int)currentGround].VariableRoadTile is Shared.Models.WorldTile.GroundType variableGround)
						{
							worldTiles[i, j].Ground = variableGround;
						}

						worldTiles[i, j].Structure = worldTile.Structure;
						if (worldHeights[i, j] != structureHeight)
							heightDifference = true;
						worldHeights[i, j] = structureHeight;
					}
				}
			}
			else
			{
				for (var j = tileBounds.Top; j < tileBounds.Bottom; j++)
				{
					for (var i = tileBounds.Left; i < tileBounds.Right; i++)
					{
						// The whole tile value is copied into the cell, not just its ground and
						// structure.
						worldTiles[i, j] = worldTile;
						if (worldHeights[i, j] != structureHeight)
							heightDifference = true;
						worldHeights[i, j] = structureHeight;
					}
				}
			}

			return heightDifference;
		}
	}
}
