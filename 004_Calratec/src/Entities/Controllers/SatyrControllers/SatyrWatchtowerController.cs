/*
 * Gives a satyr watchtower no animation or per-frame behaviour and turns damage into stone debris.
 * SpawnParticles sizes each burst by the share of current health a hit removes and by the bounding
 * box. It scatters stones from the centre of circular shapes, or from random points across
 * rectangular ones.
 */
using Calratec.Entities.Animations;
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Calratec.Database;
using Microsoft.Xna.Framework;
using System;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Math = System.Math;

namespace Calratec.Entities.Controllers.SatyrControllers;

public class SatyrWatchtowerController : AbstractController
{
	private EntitySpacAnimationStateMachine _animationStateMachine = null!;

	public static readonly SpriteSheet StoneParticlesSheet =
		Content.SpriteSheet("media/particles/variable_particles/rocks2", 16, 16);

	public override void EntityInitialize()
	{
		State = CreatureStates.Normal;
		Entity.UsesSpac = false;
	}

	public override void Update(GameTime gameTime)
	{
	}

	public override void OnDamaged(DamageResult damageResult)
	{
		// Zero damage spawns nothing and skips the base handler.
		if (damageResult.TotalDamageTaken == 0)
		{
			return;
		}

		SpawnParticles(damageResult.TotalDamageTaken);
		base.OnDamaged(damageResult);
	}

	public override void BeforeRender()
	{
	}

	private void SpawnParticles(float damageResultTotalDamageTaken)
	{
		var sheet = StoneParticlesSheet;
		if (sheet is null)
		{
			return;
		}

		var random = Globals.ParticleRandom;
		// avg is a quarter of width plus a quarter of height, and maxSpawn is 0.1 * avg squared.
		// Example: a 40 by 40 box gives avg 20 and maxSpawn 40, so a 25 damage hit at 100 health
		// yields about 10 stones.
		var avg = Entity.Shape.BoundingBox.Width / 4f + Entity.Shape.BoundingBox.Height / 4f;
		var maxSpawn = avg * avg * 0.1f;
		var amount = Math.Clamp(damageResultTotalDamageTaken / Entity.Health, 0, 1) * maxSpawn *
		             random.NextFloat(0.9f, 1.1f);
		// The fractional part becomes one extra stone with that probability, so 10.3 rounds up 30%
		// of the time and the average count is kept.
		amount = amount % 1 > random.NextSingle() ? MathF.Ceiling(amount) : MathF.Floor(amount);
		if (Entity.Shape is CollisionCircle)
		{
			for (int i = 0; i < amount; i++)
			{
				// Circular shapes throw stones in random directions at 6 plus about three times
				// avg.
				var rnd = 6 + avg * random.NextFloat(0.9f, 1.2f) * 3;
				var drawable = new Drawable
				{
					Sprite = sheet,
					Frame = random.Next(8),
					Offset = new Vector3(0, 5, 4),
					Vertical = true,
					Color = Vector4.One,
					SortOffset = 0
				};
				ParticleHelper.SpawnBouncyPushableParticle(
					Entity.Position + Entity.Velocity * Entity.Fdt + random.NextVector3(),
					ParticleHelper.GetRandomDirectionVelocity(rnd), ref drawable, 1f, -1f, -1f, 120);
			}
		}
		else if (Entity.Shape is CollisionRectangle cr)
		{
			var boundingBoxRectangle = cr.GetBoundingBoxRectangle(Entity.Position.ToVector2());
			for (int i = 0; i < amount; i++)
			{
				var rnd = 6 + avg * random.NextFloat(0.9f, 1.2f) * 2;
				var drawable = new Drawable
				{
					Sprite = sheet,
					Frame = random.Next(8),
					Offset = new Vector3(0, 5, 4),
					Vertical = true,
					Color = Vector4.One,
					SortOffset = 0
				};
				var position = new Vector3(random.NextFloat(boundingBoxRectangle.Left, boundingBoxRectangle.Right),
					random.NextFloat(boundingBoxRectangle.Top, boundingBoxRectangle.Bottom),
					Entity.PositionZ + random.NextFloat(0, cr.Height3D)) + Entity.Velocity * Entity.Fdt +
				               random.NextVector3();
				// Scaling each offset axis by the opposite side gives the direction of the offset
				// relative to each side's length, so stones leave through the nearer face.
				// Example: a 100 by 20 box and offset (40, 5) gives (800, 500).
				var dir = position.ToVector2() - boundingBoxRectangle.Center;
				dir.X *= cr.Height;
				dir.Y *= cr.Width;
				dir = dir.NormalizeReturnSafe();
				// Rectangle stones also get an upward speed of 10 to 19.
				var velocity = new Vector3(dir.X * rnd, dir.Y * rnd, random.Next(10, 20));
				ParticleHelper.SpawnBouncyPushableParticle(position, velocity, ref drawable, 1, -1, -1, 120);
			}
		}
	}
}
