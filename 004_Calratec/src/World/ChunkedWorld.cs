/*
 * Splits a tile world into a fixed grid of chunks and decides, for a world position, which chunks
 * are visible. Visible chunks are marked Active in a fixed-size VisibleChunks buffer, and loaded
 * chunks left inactive are handed to ExteriorWorldHandler.Unload. Chunks are created once in
 * PrepareChunks from the grid size computed in PreCalculate, so the constructor must run those two
 * in that order. LoadedChunks holds chunks announced through ChunkLoaded. Conversion helpers
 * translate between world pixels, tiles and chunk coordinates, and pooled render targets are
 * reused across chunks.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework.Graphics;
using Shared.Collision;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Color = Microsoft.Xna.Framework.Color;
using Point = Microsoft.Xna.Framework.Point;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace Calratec.World;

public class ChunkedWorld
{
	/// <summary>
	/// Number of leading entries in VisibleChunks that belong to the current pass; entries past it
	/// are stale.
	/// </summary>
	public int VisibleChunksCount;

	/// <summary>
	/// Fixed-capacity buffer sized in the constructor; CheckChunks and KeepExtraChunk write into it
	/// without growing it, so the grid around the view plus the two kept positions must fit.
	/// </summary>
	public readonly WorldChunk[] VisibleChunks;
    
	/// <summary>
	/// Chunks registered by ChunkLoaded; CheckChunks drops those it finds inactive.
	/// </summary>
	public readonly HashSet<WorldChunk> LoadedChunks = new HashSet<WorldChunk>(64);
    
	/// <summary>
	/// Reusable chunk-sized render targets; GetChunkRenderTarget pops from here and Dispose
	/// disposes whatever is left.
	/// </summary>
	public readonly Stack<RenderTarget2D> ChunkRenderPool = new Stack<RenderTarget2D>();
    
	public readonly Stack<CollisionTerrainGroup> ChunkCollisionPool = new Stack<CollisionTerrainGroup>();

	public WorldChunk[] Chunks;

	/// <summary>
	/// WorldSize and ViewportSize are in tiles, ChunkSize in tiles per chunk and TileSize in pixels
	/// per tile; ChunkCount is derived in PreCalculate.
	/// </summary>
	public Point WorldSize;
	public Point ChunkSize;
	public Point ViewportSize;
	public Point TileSize;
	public Point ChunkCount;

	/// <summary>
	/// Inclusive pixel bounds used to clamp world positions, set by PreCalculate.
	/// </summary>
	public Vector2 MinimumPosition;

	public Vector2 MaximumPosition;

	public ChunkedWorld(Point worldSize, Point chunkSize, Point viewportSize, Point tileSize)
	{
		WorldSize = worldSize;
		ChunkSize = chunkSize;
		ViewportSize = viewportSize;
		TileSize = tileSize;

		PreCalculate();
		PrepareChunks();

		// Per axis, a viewport-wide span touches at most 2 + (viewport - 1) / chunk chunks; with a
		// 32-tile viewport and 128-tile chunks that is 2 * 2 = 4 entries.
		var size = (2 + (ViewportSize.X - 1) / ChunkSize.X) * (2 + (ViewportSize.Y - 1) / ChunkSize.Y);
		// requesting more than 4 chunks at a time would only happen if the viewport is larger than the chunks
		size = Math.Max(4, size);
		// for keeping the unit you control active
		size += 2;
		// The two extra slots match the two optional keep positions of CheckChunks, so with
		// DefaultWorld the buffer holds 6 chunks.
		VisibleChunks = new WorldChunk[size];
	}

	/// <summary>
	/// Resets Active only on the chunks listed in the previous buffer, so VisibleChunksCount must
	/// still describe that buffer when this runs.
	/// </summary>
	private void ClearChunks()
	{
		for (int i = 0; i < VisibleChunksCount; i++)
		{
			VisibleChunks[i].Active = false;
        }

		VisibleChunksCount = 0;
	}

	/// <summary>
	/// Rebuilds the visible set: clears the previous flags, activates every chunk under a
	/// viewport-sized tile box centered on worldPosition, adds chunks under up to two kept
	/// positions, then unloads loaded chunks that ended up inactive.
	/// </summary>
	public void CheckChunks(Vector2 worldPosition, Vector2? keepPosition, Vector2? keepPosition2)
	{
		ClearChunks();
        
		worldPosition = worldPosition.ClampSafe(MinimumPosition, MaximumPosition);

		var tilePosition = worldPosition.ToPoint() / TileSize;
		// ViewportSize is in tiles, so half of it is the box extent on each side of the center
		// tile.
		var chunkHalfSize = ViewportSize / new Point(2, 2);

		// Example with DefaultWorld: worldPosition (1000, 1000) is tile (62, 62), giving the box
		// (46, 46) to (78, 78), which lies entirely in chunk (0, 0).
		var minimum = tilePosition - chunkHalfSize;
		var maximum = tilePosition + chunkHalfSize;

		// Both corners are clamped into 0 to WorldSize - 1 so the chunk loop below stays inside
		// the grid.
		if (minimum.X < 0) minimum.X = 0;
		if (minimum.Y < 0) minimum.Y = 0;
            
		if (maximum.X < 0) maximum.X = 0;
		if (maximum.Y < 0) maximum.Y = 0;

		if (minimum.X >= WorldSize.X) minimum.X = WorldSize.X - 1;
		if (minimum.Y >= WorldSize.Y) minimum.Y = WorldSize.Y - 1;
            
		if (maximum.X >= WorldSize.X) maximum.X = WorldSize.X - 1;
		if (maximum.Y >= WorldSize.Y) maximum.Y = WorldSize.Y - 1;

		var chunkMinimum = minimum / ChunkSize;
		var chunkMaximum = maximum / ChunkSize;

		for (int yy = chunkMinimum.Y; yy <= chunkMaximum.Y; yy++)
		{
			for (int xx = chunkMinimum.X; xx <= chunkMaximum.X; xx++)
			{
				var chunk = GetWorldChunk(xx, yy);
				chunk.Active = true;
				VisibleChunks[VisibleChunksCount] = chunk;
				VisibleChunksCount++;
            }
		}

		// Kept positions run after the main grid so KeepExtraChunk can skip chunks that are
		// already Active instead of listing them twice.
		if (keepPosition.HasValue)
		{
			var extraPosition = keepPosition.GetValueOrDefault();
			KeepExtraChunk(extraPosition);
		}
		
		if (keepPosition2.HasValue)
		{
			var extraPosition = keepPosition2.GetValueOrDefault();
			KeepExtraChunk(extraPosition);
		}

		// With a radius of zero, an inactive chunk stays loaded only when its center is exactly at
		// worldPosition.
		int unloadRadius = 0;

		foreach (var chunk in LoadedChunks)
		{
			if (chunk.Active)
			{ 
				continue;
			}
			
			// Distance is measured from the chunk center: its pixel origin plus half its pixel
			// size, (1024, 1024) with DefaultWorld.
			var chunkPosition = ChunkToWorldPositionVector(chunk.Position) + (ChunkSize * TileSize).ToVector2() * 0.5f;
			var distance = Vector2.Distance(chunkPosition, worldPosition);
			if (distance <= unloadRadius) continue;
			
			ExteriorWorldHandler.Unload(chunk);
			LoadedChunks.Remove(chunk);
		}
	}

	/// <summary>
	/// Activates and lists the chunk under a position; an already Active chunk is left alone so it
	/// does not take a second slot.
	/// </summary>
	private void KeepExtraChunk(Vector2 extraPosition)
	{
		var chunk = WorldPositionToChunk(extraPosition);

		if (!chunk.Active)
		{
			chunk.Active = true;
			VisibleChunks[VisibleChunksCount] = chunk;
			VisibleChunksCount++;
        }
	}

	public void UnloadAllChunks()
	{
		foreach (var chunk in LoadedChunks)
		{
			chunk.Unload(this);
			LoadedChunks.Remove(chunk);
        }

		VisibleChunksCount = 0;
	}

	/// <summary>
	/// After Reload runs on each chunk the set is emptied, so chunks count as loaded again only
	/// once ChunkLoaded is called for them.
	/// </summary>
	public void ReloadAllChunks()
	{
		foreach (var chunk in LoadedChunks)
		{
			chunk.Reload();
		}
		
		LoadedChunks.Clear();
    }

	/// <summary>
	/// Builds one WorldChunk per grid cell in row-major order, replacing any existing array; needs
	/// ChunkCount from PreCalculate.
	/// </summary>
	public void PrepareChunks()
	{
		Chunks = new WorldChunk[ChunkCount.X * ChunkCount.Y];
        
		for (int y = 0; y < ChunkCount.Y; y++)
		{
			for (int x = 0; x < ChunkCount.X; x++)
			{
				Chunks[GetChunkIndex(x, y)] = new WorldChunk()
				{
					Position = new Point(x, y),
				};
			}
		}
	}

	/// <summary>
	/// MaximumPosition is the last pixel of the world, 4096 * 16 - 1 = 65535 per axis for
	/// DefaultWorld.
	/// </summary>
	public void PreCalculate()
	{
		MinimumPosition = Vector2.Zero;
		MaximumPosition = ((WorldSize * TileSize).ToVector2() - Vector2.One);
		// Integer division: tiles past the last whole chunk get no chunk, so a 4100-tile width
		// with 128-tile chunks still yields 32 columns.
		ChunkCount = WorldSize / ChunkSize;
	}

	/// <summary>
	/// Prefers a pooled target; a popped one whose content is lost or that is disposed is not
	/// pushed back, and a new chunk-sized target is created instead.
	/// </summary>
	public RenderTarget2D GetChunkRenderTarget(bool clear, Color clearColor = default)
	{
		var size = ChunkSize * TileSize;

		if (ChunkRenderPool.TryPop(out var result))
		{
			if(!result.IsContentLost && !result.IsDisposed)
			{
				if (clear)
				{
					// Binding the target to clear it and then binding null again returns drawing
					// to the back buffer.
					Globals.GraphicsDevice.SetRenderTarget(result);
					Globals.GraphicsDevice.Clear(clearColor);
					Globals.GraphicsDevice.SetRenderTarget(null);
				}

				return result;
			}
		}
		
		// PreserveContents keeps drawn pixels when the device switches to another render target.
		result = new RenderTarget2D(Globals.GraphicsDevice, size.X, size.Y, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
		if(clear)
		{
			// A fresh target is cleared only when a non-default color is given.
			if (clearColor != default)
			{
				Globals.GraphicsDevice.SetRenderTarget(result);
				Globals.GraphicsDevice.Clear(clearColor);
				Globals.GraphicsDevice.SetRenderTarget(null);
			}
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Point WorldToTilePosition(Vector2 worldPosition)
	{
		worldPosition = worldPosition.ClampSafe(MinimumPosition, MaximumPosition);
		return worldPosition.ToPoint() / TileSize;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Point TileToChunkPosition(Point tilePosition)
	{
		return tilePosition / ChunkSize;
	}

	/// <summary>
	/// Divides by the pixel size of a chunk: with DefaultWorld 16 * 128 = 2048, so pixel (5000,
	/// 300) lands in chunk (2, 0).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Point WorldToChunkPosition(Vector2 worldPosition)
	{
		worldPosition = worldPosition.ClampSafe(MinimumPosition, MaximumPosition);
		return worldPosition.ToPoint() / (TileSize * ChunkSize);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public WorldChunk WorldPositionToChunk(Vector2 worldPosition)
	{
		return GetWorldChunk(WorldToChunkPosition(worldPosition));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Point ChunkToTilePosition(Point chunkPosition)
	{
		return new Point(chunkPosition.X * ChunkSize.X, chunkPosition.Y * ChunkSize.Y);
	}

	/// <summary>
	/// Pixel top-left of a chunk; ChunkToWorldPositionVector returns the same value as floats.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Point ChunkToWorldPosition(Point chunkPosition)
	{
		return new Point(chunkPosition.X * ChunkSize.X * TileSize.X, chunkPosition.Y * ChunkSize.Y * TileSize.Y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 ChunkToWorldPositionVector(Point chunkPosition)
	{
		return new Vector2(chunkPosition.X * ChunkSize.X * TileSize.X, chunkPosition.Y * ChunkSize.Y * TileSize.Y);
	}

	/// <summary>
	/// Offset of a tile inside its chunk: tile (300, 50) with 128-tile chunks is in chunk (2, 0) at
	/// (44, 50).
	/// </summary>
	public Point TileToChunkRelativePosition(Point tilePosition)
	{
		var t = TileToChunkPosition(tilePosition);
		var x = t.X * ChunkSize.X;
		var y = t.Y * ChunkSize.Y;

		return new Point(tilePosition.X - x, tilePosition.Y - y);
	}

	/// <summary>
	/// Unchecked row-major lookup; coordinates must lie inside ChunkCount, unlike TryGetWorldChunk.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public WorldChunk GetWorldChunk(Point chunkPosition)
	{
		return Chunks[chunkPosition.X + chunkPosition.Y * ChunkCount.X];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int GetChunkIndex(Point chunkPosition)
	{
		return chunkPosition.X + chunkPosition.Y * ChunkCount.X;
	}

	/// <summary>
	/// Returns a reference into Chunks, so assigning through it replaces the stored chunk.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ref WorldChunk GetWorldChunk(int x, int y)
	{
		return ref Chunks[x + y * ChunkCount.X];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool TryGetWorldChunk(int x, int y, [NotNullWhen(true)] out WorldChunk? chunk)
	{
		chunk = null;
		if (x < 0 || y < 0 || x >= ChunkCount.X || y >= ChunkCount.Y) return false;

		chunk = Chunks[x + y * ChunkCount.X];
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int GetChunkIndex(int x, int y)
	{
		return x + y * ChunkCount.X;
	}

	/// <summary>
	/// Shared by the three rectangle queries and by every instance; each call clears it, so a
	/// returned list is only valid until the next query.
	/// </summary>
	private static readonly List<WorldChunk> GetChunksReuseList = new List<WorldChunk>();
    
	/// <summary>
	/// Both corners are inclusive, so a rectangle that reaches into a chunk by a single pixel pulls
	/// that chunk in.
	/// </summary>
	public List<WorldChunk> GetChunksForRectangle(RectangleF rectangleF)
	{
		var min = WorldToChunkPosition(rectangleF.TopLeft);
		var max = WorldToChunkPosition(rectangleF.BottomRight);
        
		GetChunksReuseList.Clear();
        
		for (int y = min.Y; y <= max.Y; y++)
		{
			for (int x = min.X; x <= max.X; x++)
			{
				GetChunksReuseList.Add(Chunks[x + y * ChunkCount.X]);
			}
		}
		
		return GetChunksReuseList;
	}

	public List<WorldChunk> GetChunksForTileRectangle(Rectangle rectangle)
	{
		// Clamping to 0 and WorldSize keeps both corners inside the chunk grid.
		var tileMin = new Point(Math.Max(0, rectangle.X), Math.Max(0, rectangle.Y));

		var tileMax = new Point(
			Math.Min(WorldSize.X, rectangle.Right),
			Math.Min(WorldSize.Y, rectangle.Bottom)
		);

		var min = TileToChunkPosition(tileMin);
		
		// Right and Bottom are exclusive, so the far corner steps back to the last covered tile; X
		// 120 with Width 16 ends at tile 135 and spans chunk columns 0 and 1, while an empty width
		// keeps the single start column.
		if (tileMax.X > tileMin.X)
		{
			tileMax.X--;
		}

		if (tileMax.Y > tileMin.Y)
		{
			tileMax.Y--;
		}

		var max = TileToChunkPosition(tileMax);
        
		GetChunksReuseList.Clear();
        
		for (int y = min.Y; y <= max.Y; y++)
		{
			for (int x = min.X; x <= max.X; x++)
			{
				GetChunksReuseList.Add(Chunks[x + y * ChunkCount.X]);
			}
		}
		
		return GetChunksReuseList;
    }
	
	/// <summary>
	/// Same tile-to-chunk range as GetChunksForTileRectangle, but only chunks whose State is Loaded
	/// are returned.
	/// </summary>
	public List<WorldChunk> GetLoadedChunksForTileRectangle(Rectangle rectangle)
	{
		var tileMin = new Point(Math.Max(0, rectangle.X), Math.Max(0, rectangle.Y));

		var tileMax = new Point(
			Math.Min(WorldSize.X, rectangle.Right),
			Math.Min(WorldSize.Y, rectangle.Bottom)
		);

		var min = TileToChunkPosition(tileMin);
		
		if (tileMax.X > tileMin.X)
		{
			tileMax.X--;
		}

		if (tileMax.Y > tileMin.Y)
		{
			tileMax.Y--;
		}

		var max = TileToChunkPosition(tileMax);
        
		GetChunksReuseList.Clear();
        
		for (int y = min.Y; y <= max.Y; y++)
		{
			for (int x = min.X; x <= max.X; x++)
			{
				var chunk = Chunks[x + y * ChunkCount.X];
				if(chunk.State == WorldChunkState.Loaded)
					GetChunksReuseList.Add(chunk);
			}
		}
		
		return GetChunksReuseList;
	}

	/// <summary>
	/// The chunk is registered and marked Loaded before OnLoaded runs, so its handler already sees
	/// it as loaded.
	/// </summary>
	public void ChunkLoaded(WorldChunk chunk)
	{
		LoadedChunks.Add(chunk);
		chunk.State = WorldChunkState.Loaded;
		chunk.OnLoaded(this);
    }

	/// <summary>
	/// 4096 x 4096 tiles in 128-tile chunks gives a 32 x 32 chunk grid.
	/// </summary>
	public static ChunkedWorld DefaultWorld = new ChunkedWorld(
		new Point(4096, 4096),
		new Point(128, 128),
		new Point(32, 32),
		new Point(16, 16));

	public Rectangle GetTileRectangleForChunk(WorldChunk chunk)
	{
		return new Rectangle(chunk.Position.X * ChunkSize.X, chunk.Position.Y * ChunkSize.Y, ChunkSize.X, ChunkSize.Y);
	}

	/// <summary>
	/// Pixel check against the inclusive bounds from PreCalculate; CheckBoundsTile does the same in
	/// tile units.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool CheckBounds(Vector2 position)
	{
		return position.X >= MinimumPosition.X &&
		       position.Y >= MinimumPosition.Y &&
		       position.X <= MaximumPosition.X &&
		       position.Y <= MaximumPosition.Y;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool CheckBoundsTile(int x, int y)
	{
		if (x < 0 || y < 0 || x >= WorldSize.X || y >= WorldSize.Y)
			return false;

		return true;
	}

	/// <summary>
	/// Unloads registered chunks, disposes both pools and drops the chunk array, after which chunk
	/// lookups on this instance no longer work.
	/// </summary>
	public void Dispose()
	{
		foreach (var chunk in LoadedChunks)
		{
			chunk.Unload(this);
		}
		
		LoadedChunks.Clear();

		foreach (var chunkRenderPool in ChunkRenderPool)
		{
		    chunkRenderPool.Dispose();
		}
		
		ChunkRenderPool.Clear();

		foreach (var chunkCollisionPool in ChunkCollisionPool)
		{
			chunkCollisionPool.Dispose();
		}

		ChunkCollisionPool.Clear();
		
		Chunks = null!;
    }
}
