/*
 * Treats the egg's health as three equal thirds, picking a crack frame from the health left. Only
 * player hits do damage: each removes one third, advances the frame, plays sounds and throws that
 * many statue-part particles, or 20 on the killing hit. The nested nest controller copies the
 * frame of a matching entity within 16 units on every update.
 */
using System;
using Calratec.Combat;
using Calratec.Entities;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Calratec.Entities.Controllers;

namespace Calratec.Entities.Controllers.PhoenixBossController
{
	public class PhoenixBossEggController : AbstractController
	{
		public static readonly SpriteSheet StatueSheet = Content.SpriteSheet("media/sprites/boss/phoenix/phoenix_poi_statue_parts", 16, 16, Vector2.Zero);
		public static readonly SpriteSheet EggSplatSheet = Content.SpriteSheet("media/particles/variable_particles/fruit_juice", 16, 16, Vector2.Zero);

		public override void EntityInitialize()
		{
			var maxHealth = Entity.MaxHealth / 3f;
			// With MaxHealth 300 each third is 100, so Health 200 gives 3 - 2 = 1, and full health
			// gives frame 0.
			var frame = (int)MathF.Round(3 - (Entity.Health / maxHealth));

			Entity.Frame = frame;
		}
		public override void OnDamaged(DamageResult damageResult)
		{
			if (!PlayerHelper.IsPlayer(damageResult.SourceEntity))
			{
				damageResult.TotalDamageTaken = 0;
				return;
			}

			Entity.EmitSoundOneShot("event:/hits/destruction/egg_crack", 1, 1);
			Entity.EmitSoundOneShot("event:/creature/Phoenix/phoenix_boss_hatching_pulse", 1, 1);

			var maxHealth = Entity.MaxHealth / 3f;
			// The tiny extra lets three hits reach zero despite float rounding of the thirds.
			damageResult.TotalDamageTaken = maxHealth + 0.0001f;

			// Uses health before this hit, so Health 200 of 300 gives frame 2; the value also sets
			// the particle count.
			var frame = 1 + (int)MathF.Round(3 - (Entity.Health / maxHealth));

			Entity.Frame = frame;

			if (Entity.Health - damageResult.TotalDamageTaken <= 0)
			{
				// Only the particle count changes here, since Entity.Frame was already set.
				frame = 20;

				Entity.EmitSoundOneShot("event:/creature/Phoenix/boss_phoenix_intro", 1, 1);
				Entity.EmitSoundOneShot("event:/hits/destruction/gore", 0.6f, 1);
				SpawnDeathParticles();
			}

			for (int i = 0; i < frame; i++)
			{
				var random = Globals.ParticleRandom;
				var distance = RandomHelper.NextFloat(random, 10f, 75f);
				var drawable = new Drawable
				{
					Color = Vector4.One,
					SortOffset = 0,
					Sprite = StatueSheet,
					Frame = random.Next(0, 9),
					Offset = new Vector3(0f, 1f, 0f),
					Vertical = false
				};

				// Particles start 50 units up, at the position advanced by one step of velocity.
				ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + Entity.Velocity * Entity.Fdt + new Vector3(0, 0, 50), ParticleHelper.GetRandomDirectionVelocity(distance, 60, 100), ref drawable, 1, -1, -1, 120);
			}
		}

		private void SpawnDeathParticles()
		{
		}


		public class PhoenixBossNestController : AbstractController
		{
			public override void EntityInitialize()
			{
			}
			public override void Update(GameTime gameTime)
			{
				Entity.Frame = 0;
				EntityWrapper bossEgg = null;

				foreach (var entity in Entity.System.GetEntitiesInCircleArea(Entity.Position2, 16))
				{
					// With no match the frame stays at the 0 set above.
					if(entity.BaseGuid == Guid.Parse("d785ecef-17a6-4363-95f3-98188e4663e2"))
					{
						bossEgg = entity;
						break;
					}
				}

				if (bossEgg == null)
				{
					return;
				}

				Entity.Frame = bossEgg.Frame;
			}
		}
	}
}
