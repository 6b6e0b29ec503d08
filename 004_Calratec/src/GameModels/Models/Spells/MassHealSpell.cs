/*
 * Heals every player character whose position lies inside a circle around the cast point, with
 * particles over each healed player and a burst at the point. CanCast needs a cast position. Cast
 * acts only when the caster is a player and reads GameState.PlayerCharacters. For each player
 * inside the circle it chooses a flat or percentage heal from MassHealSpellArgs.
 */
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using System;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Graphics;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Models;
using DorleZa.Shared.Helpers;
using Shared.Entity.Components;
using Shared.Entity;
using Shared.Helpers;
using Drawable = Calratec.Graphics.Drawable;
using General = Calratec.Graphics.General;
using Velocity = Calratec.Graphics.Velocity;

namespace Calratec.GameModels.Models.Spells
{
	public class MassHealSpell : AbstractSpell
	{
		public override CanCastSpellResult CanCast(SpellCastingContext context)
		{
			if (context.SpellTypeArgs is not MassHealSpellArgs)
			{
				return CanCastSpellResult.Fail;
			}

			if (context.Position == null)
			{
				return CanCastSpellResult.Fail;
			}

			return CanCastSpellResult.Success;
		}

		protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
		{
			var caster = context.CastingEntity;

			if (!PlayerHelper.IsPlayer(caster))
			{
				return;
			}

			var args = (MassHealSpellArgs)context.SpellTypeArgs;
			
			var castingPoint = context.Position.Value.ToVector2();

			// Comparing squared distances avoids a square root. With Radius 50 the limit is 2500.
			var maxDistSqrd = args.Radius * args.Radius;

			foreach(var player in GameState.PlayerCharacters.Values)
			{
				var playerEntity = player.Entity;

				if (playerEntity == null)
				{
					continue;
				}

				// Distance is measured between Vector2 positions, so only two axes count.
				var distSqrd = Vector2.DistanceSquared(castingPoint, playerEntity.Position2);

				// The test is strictly less than. A player exactly at Radius, such as offset (30,
				// 40) with Radius 50 (2500 vs 2500), is not healed.
				if (distSqrd < maxDistSqrd)
				{
					// Percentage mode multiplies MaxHealth by PercentageOfMaxHealth directly, so
					// 0.25 with 200 max health heals 50. Otherwise the flat Amount is used.
					var healAmount = args.DoPercentageHealing ? playerEntity.MaxHealth * args.PercentageOfMaxHealth : args.Amount;

					playerEntity.Heal(healAmount);
					
					// Each healed player gets the same five rising, fading particles as the
					// single-target heal.
					for (int i = 0; i < 5; i++)
					{
						int entityId = ParticleSystem.NewParticle();

						ParticleSystem.Mask[entityId] = ParticleMasks.Velocity |
														ParticleMasks.Drawable |
														ParticleMasks.Fade;

						ParticleSystem.General[entityId] = new General
						{
							TimeScale = 1f,
							MaxLifeLength = 2f
						};

						ParticleSystem.Position[entityId] = new Calratec.Graphics.Position
						{
							Angle = 0f,
							Vector = playerEntity.Position + new Vector3(
								RandomHelper.NextFloat(Globals.Random, -10, 10),
								RandomHelper.NextFloat(Globals.Random, 0f, 10f),
								RandomHelper.NextFloat(Globals.Random, 0f, 16f))
						};

						ParticleSystem.Velocity[entityId] = new Velocity
						{
							Vector = new Vector3(0, 0, 20)
						};

						ParticleSystem.Drawable[entityId] = new Drawable
						{
							Color = Vector4.One,
							SortOffset = 20.0f,
							Vertical = true,
							Sprite = ParticleSprites.Health2,
							Offset = Vector3.Zero,
							Frame = 0
						};

						ParticleSystem.Fade[entityId] = new Fade
						{
							FadeTime = 2.0f,
							Type = Fade.FadeType.FadeOverTime
						};
					}
				}
			}

			// Eighty particles are scattered in a circle of fixed radius 80 around the cast point,
			// independent of args.Radius. They use the same rising, fading setup as above.
			for (int i = 0; i < 80; i++)
			{
				int entityId = ParticleSystem.NewParticle();

				ParticleSystem.Mask[entityId] = ParticleMasks.Velocity |
												ParticleMasks.Drawable |
												ParticleMasks.Fade;

				ParticleSystem.General[entityId] = new General
				{
					TimeScale = 1f,
					MaxLifeLength = 2f
				};

				// The random point is scaled by 80 and added to the cast point with a Z offset of
				// 0.
				var localPos = DorleZa.Shared.Helpers.RandomHelper.NextPointInCircle(Globals.Random) * (80);

				ParticleSystem.Position[entityId] = new Calratec.Graphics.Position
				{
					Angle = 0f,
					Vector = context.Position.Value + new Vector3(localPos.X, localPos.Y, 0f)
				};

				ParticleSystem.Velocity[entityId] = new Velocity
				{
					Vector = new Vector3(0, 0, 20)
				};

				ParticleSystem.Drawable[entityId] = new Drawable
				{
					Color = Vector4.One,
					SortOffset = 20.0f,
					Vertical = true,
					Sprite = ParticleSprites.Health2,
					Offset = Vector3.Zero,
					Frame = 0
				};

				ParticleSystem.Fade[entityId] = new Fade
				{
					FadeTime = 2.0f,
					Type = Fade.FadeType.FadeOverTime
				};
			}
		}
	}
}
