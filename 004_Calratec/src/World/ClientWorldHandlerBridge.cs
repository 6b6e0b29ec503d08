/*
 * Implements IWorldHandler for the client as one shared instance, forwarding height, collision and
 * entity-group queries straight to WorldHandler. The other queries branch on WorldHandler.Mode:
 * Old and Interior read their map size and terrain collision group, and any other mode is handled
 * as the exterior, whose bounds follow the camera and whose terrain collisions are not returned
 * here.
 */
using Calratec.GameModels;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using Shared.Collision;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Interfaces.World;

namespace Calratec.World;

public class ClientWorldHandlerBridge : IWorldHandler
{
	/// <summary>
	/// Private so Instance is the only object.
	/// </summary>
	private ClientWorldHandlerBridge()
	{
		
	}
	
	public bool IsClient() => true;

	public float HeightAtPoint(Vector2 position, float z)
	{
		return WorldHandler.HeightAtPoint(position, z);
	}

	public void CheckTerrainCollision(
		EntityWrapper entity,
		ref Vector2 position2,
		ref Vector3 velocity,
		Vector2 nextPosition,
		float positionZ,
		CollisionMasks collisionMask,
		CollisionShape? collisionShape)
	{
		WorldHandler.CheckTerrainCollision(entity, ref position2, ref velocity, nextPosition, positionZ, collisionMask, collisionShape);
	}

	/// <summary>
	/// A boost comes only in Exterior mode with a loaded exterior world and a tile inside the
	/// checked range, read from the ground type in TileDataBase.Grounds; every other case returns
	/// 0.
	/// </summary>
	public float GetTileAccelerationBoost(Vector2 position)
	{
		if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
		{
			if (ExteriorWorldHandler.World != null)
			{
				var size = ExteriorWorldHandler.World.WorldSize;

				(int tileX, int tileY) = WorldTileHelper.GetTilePosition(position.X, position.Y);

				if (tileX > 0 && tileX < size.X && tileY > 0 && tileY < size.Y)
				{
					var worldTile = GameState.WorldTiles[tileX, tileY];
					return TileDataBase.Grounds[(int)worldTile.Ground].AccelerationBoost;
				}
			}
		}

		return 0f;
	}

	public CollisionData CheckProjectileVsTerrainCollision(
		Vector3 position,
		CollisionShape collisionShape,
		CollisionMasks mask)
	{
		return WorldHandler.CheckProjectileVsTerrainCollision(position, collisionShape, mask);
	}

	public CollisionSpecialGroup GetEntityCollisionGroup()
	{
		return WorldHandler.GetEntityCollisionGroup();
	}

	/// <summary>
	/// Old and Interior bounds are the whole map in pixels inflated by 200; otherwise a zero-size
	/// rectangle at the camera center is inflated by the viewport size plus 256, so exterior bounds
	/// move with the camera.
	/// </summary>
	public RectangleF GetWorldBounds()
	{
		if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
		{
			var map = OldInteriorWorldHandler.MainWorld.Map;
			var bounds = new RectangleF(0, 0, map.PixelWidth, map.PixelHeight);
			bounds.Inflate(200, 200);

			return bounds;
		}
		else if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
		{
			TiledMap map = InteriorWorldHandler.World.Map;
			var bounds = new RectangleF(0, 0, map.PixelWidth, map.PixelHeight);
			bounds.Inflate(200, 200);

			return bounds;
		}
		else
		{
			var pos = Globals.Game.Camera.PositionCenter;
			var bounds = new RectangleF(pos, Vector2.Zero);

			bounds.Inflate(
				Globals.GraphicsDevice.Viewport.Width + 256,
				Globals.GraphicsDevice.Viewport.Height + 256
			);

			return bounds;
		}
	}

	public CollisionTerrainGroup? GetTerrainCollisionGroup()
	{
		if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
		{
			return OldInteriorWorldHandler.CurrentWorld.World.TerrainCollisions;
		}
		else if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
		{
			return InteriorWorldHandler.World.TerrainCollisions;
		}

		// Exterior and any other mode have no single terrain group to return.
		return null;
	}

	public static readonly ClientWorldHandlerBridge Instance = new ClientWorldHandlerBridge();
}
