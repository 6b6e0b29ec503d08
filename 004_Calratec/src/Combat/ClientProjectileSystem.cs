/*
 * Adds client-side behaviour to the shared projectile storage. Per-slot arrays of particle
 * emitters, looping audio events and removal sounds sit beside the base component arrays, and each
 * is used only when the matching Mask flag is set for that id. Update runs the base update systems
 * first. It then moves each emitter and audio event to its projectile's position and checks
 * whether the local player's colliding projectiles pass over grown crops. RemoveProjectile
 * releases emitter and audio resources and plays the removal sound before handing the slot back to
 * the base class, and DebugDraw outlines polygon and polyline hitboxes when hitbox display is on.
 */
using System.Collections.Generic;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.Data;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Particles;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.Particle;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat.Projectiles;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Position = Shared.Combat.Projectiles.Position;

namespace Calratec.Combat;

public class ClientProjectileSystem : ProjectileSystem
{
	/// <summary>
	/// Indexed by projectile id like the base component arrays; an entry is read only when that
	/// id's Mask has the Emitter flag.
	/// </summary>
	public readonly ParticleEmitterProjectileComponent[] Emitter;
	public readonly ProjectileAudioEventComponent[] AudioEvent;
	public readonly ProjectileOnRemoveAudioComponent[] OnRemoveAudio;

	/// <summary>
	/// The three client arrays are sized to maxCount so they match the capacity passed to the base
	/// class.
	/// </summary>
	public ClientProjectileSystem(int maxCount = 4192) : base(maxCount)
	{
		Emitter = new ParticleEmitterProjectileComponent[maxCount];
		AudioEvent = new ProjectileAudioEventComponent[maxCount];
		OnRemoveAudio = new ProjectileOnRemoveAudioComponent[maxCount];
	}

	/// <summary>
	/// Client cleanup runs first, while this method still reads the id's mask and position, and the
	/// base removal is called last. The emitter and audio references are nulled so a reused slot
	/// does not keep the old objects.
	/// </summary>
	public override void RemoveProjectile(int id)
	{
		if (Mask[id].HasFlags(ProjectileMask.Emitter))
		{
			Emitter[id].Emitter?.Unload();
			Emitter[id].Emitter = null;
		}

		if (Mask[id].HasFlags(ProjectileMask.AudioEvent))
		{
			AudioEvent[id].AudioEvent?.Stop(true);
			AudioEvent[id].AudioEvent?.Unload();
			AudioEvent[id].AudioEvent = null;
		}

		if (Mask[id].HasFlags(ProjectileMask.OnRemoveAudio))
		{
			ProjectileAudioEventArgs audioEventArgs = OnRemoveAudio[id].AudioEventArgs;
			// The one-shot plays at the projectile's position at removal time, so the sound comes
			// from where the projectile ended.
			Calratec.Sound.SoundPlayer.Play3DEventOneShot(audioEventArgs.EventName, Position[id].Vector, audioEventArgs.Volume, audioEventArgs.Pitch);
		}

		base.RemoveProjectile(id);
	}

	public void Update(GameTime gameTime)
	{
		// Base update systems run first, so the emitter, audio and crop steps below read positions
		// after this frame's base update.
		base.ApplyUpdateSystems(gameTime);

		float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
		UpdateEmitter(deltaTime);
		UpdateAudio(deltaTime);
		CheckCropCollision(deltaTime);
	}

	public void UpdateEmitter(float dt)
	{
		// Scans slots up to HighestActive and relies on the mask to skip unused ones. The Emitter
		// flag must only be set together with a non-null emitter, since the emitter is
		// dereferenced without a check.
		for (int i = 0; i < HighestActive; i++)
		{
			if (Mask[i].HasFlags(ProjectileMask.Emitter))
			{
				ParticleEmitter emitter = Emitter[i].Emitter;
				Position position = Position[i];
				emitter.Position = position.Vector;
				// Setting the minimum and maximum to the same angle pins emission to the
				// projectile's current heading instead of a spread.
				if(Emitter[i].RotateEmitter) emitter.RotationSpan = new RotationSpan{RadsMaxAngle = position.Angle, RadsMinAngle = position.Angle};
				emitter.Update(dt);
			}
		}
	}

	private void UpdateAudio(float dt)
	{
		for (int i = 0; i < HighestActive; i++)
		{
			if (Mask[i].HasFlags(ProjectileMask.AudioEvent))
			{
				// As with emitters, the AudioEvent flag must come with a non-null audio event,
				// which is moved to the projectile and then updated.
				AudioEvent[i].AudioEvent.SetPosition(Position[i].Vector);
				AudioEvent[i].AudioEvent.Update(dt);
			}
		}
	}

	private void CheckCropCollision(float dt)
	{
		for (int i = 0; i < HighestActive; i++)
		{
			// Only projectiles whose cast belongs to the local player are tested, so crops are
			// harvested for this client's own projectiles.
			if (Mask[i].HasFlags(ProjectileMask.Collision) && PlayerHelper.IsLocalPlayer(Cast[i].Spell.Owner))
			{
				var position = Position[i].Vector;
				// Only heights from 0 to 24 inclusive are tested; projectiles outside that Z range
				// skip the crop check.
				if (position.Z < 0f || position.Z > 24f) continue;
				
				ProjectileCollision collision = Collision[i];

				switch (collision.Shape)
				{
					case CollisionCircle or CollisionRectangle:
					{
						// Example: if TileSize were 16, a position of (40, 20) divides to (2.5,
						// 1.25), and ToPoint truncates that to tile (2, 1).
						var tile = (position.ToVector2() / SharedGlobals.TileSize).ToPoint();
						TryHarvestTile(tile);
						
						// Only the offsets of extra collisions are used here: each adds one more
						// tile sample at position plus offset, and its shape is ignored.
						List<(Vector3 Offset, CollisionShape Shape)>? extras = collision.ExtraCollisions;
						if (extras != null)
						{
							foreach ((Vector3 offset, CollisionShape _) in extras)
							{
								tile = ((position + offset).ToVector2() / SharedGlobals.TileSize).ToPoint();
								TryHarvestTile(tile);
							}
						}

						break;
					}
					case CollisionPolygon polygon:
					{
						// Polygon points are relative to the projectile position. The bounding box
						// is turned into a range of tile coordinates, and every tile in that range
						// is tested.
						RectangleF rect = polygon.GetBoundingBoxRectangle(position.ToVector2());
						Rectangle tileRect = rect.ToGridRectangle(SharedGlobals.TileSize);

						for (int x = tileRect.Left; x < tileRect.Right; x++)
						{
							for (int y = tileRect.Top; y < tileRect.Bottom; y++)
							{
								var worldPos = new Vector2(x + 0.5f, y + 0.5f) * SharedGlobals.TileSize;
								Vector2 localPos = worldPos - position.ToVector2();
								// A tile counts as hit when its center, or any of four points 4
								// units diagonally from the center, lies inside the polygon. This
								// also catches tiles that a thin polygon crosses without covering
								// their center.
								if (LinearAlgebra.PointInPolygon(localPos, polygon.Points) ||
								    LinearAlgebra.PointInPolygon(localPos + new Vector2(4,-4), polygon.Points) ||
								    LinearAlgebra.PointInPolygon(localPos + new Vector2(4,4), polygon.Points) ||
								    LinearAlgebra.PointInPolygon(localPos + new Vector2(-4,4), polygon.Points) ||
								    LinearAlgebra.PointInPolygon(localPos + new Vector2(-4,-4), polygon.Points))
								{
									TryHarvestTile(new Point(x, y));
								}
							}
						}

						break;
					}
				}

				// Harvests only a crop that exists at the tile and reports IsGrown; empty tiles
				// and growing crops are left alone.
				void TryHarvestTile(Point tile)
				{
					if (GameState.Crops.TryGetValue(tile, out ClientCropModel? crop) && crop.IsGrown)
					{
						CropManager.HarvestCrop(crop);
					}
				}
			}
		}
	}

	public void DebugDraw()
	{
		if (!Globals.GameProperties.ShowHitBoxes) return;

		var color = new Color(1f, 1f, 0.3f, 0.5f);
		// Thickness is inverse to camera scale so outlines keep a constant on-screen width; at
		// scale 2 the world thickness is 0.5.
		var outlineThickness = 1f / Globals.CameraScale;

		for (int i = 0; i < HighestActive; i++)
		{
			if (Mask[i].HasFlags(ProjectileMask.Collision))
			{
				ref ProjectileCollision collision = ref Collision[i];
				// Only polygon and polyline shapes are drawn; circles and rectangles fall through
				// the switch without output.
				switch (collision.Shape)
				{
					case CollisionPolygon polygon:
						VisualDebug.Polygon(Position[i].Vector.ToScreenSpace(), polygon.Points, color, outlineThickness);
						break;
					case CollisionPolyLine polyLine:
						VisualDebug.Lines(Position[i].Vector.ToScreenSpace(), polyLine.Points, color, outlineThickness);
						break;
				}

				List<(Vector3 Offset, CollisionShape Shape)>? extras = collision.ExtraCollisions;
				if (extras != null)
				{
					foreach ((Vector3 offset, CollisionShape shape) in extras)
					{
						switch (shape)
						{
							case CollisionPolygon polygon:
								// Extra shapes are drawn at the projectile position plus their own
								// offset, with both converted to screen space.
								VisualDebug.Polygon(Position[i].Vector.ToScreenSpace() + offset.ToScreenSpace(), polygon.Points, color, outlineThickness);
								break;
							case CollisionPolyLine polyLine:
								VisualDebug.Lines(Position[i].Vector.ToScreenSpace() + offset.ToScreenSpace(), polyLine.Points, color, outlineThickness);
								break;
						}
					}
				}
			}
		}
	}
}
