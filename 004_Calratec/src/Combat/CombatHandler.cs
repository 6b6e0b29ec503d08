/*
 * Resolves an area explosion on the client. It plays the bomb sound, then damages and knocks back
 * every entity found touching a circle of the given radius around the position, and pushes nearby
 * particles. Optionally it adds smoke, two shockwaves and a light flash, and shakes the camera by
 * the local player's distance to the blast.
 */
using System;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer;
using Calratec.Particles;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Player;
using Shared.Models.Spells;
using Point = Microsoft.Xna.Framework.Point;

namespace Calratec.Combat;

public static class CombatHandler
{
	public static readonly FrameAnimation Explosion3Animation = new(0.33f, [0, 1, 2]);
	public static readonly SpriteSheet Explosion3 = Content.SpriteSheet("media/particles/vfx/explosion1", 64, 64, 32, 32);

	public static void MakeDamageExplosion(Vector3 position, float radius, float strength, DamageTypesArray damage, bool vfx = true, bool screenshake = true, EntityWrapper? source = null)
	{
		Sound.SoundPlayer.Play3DEventOneShot("event:/hits/explosive/bombs", position);

		const AttackType attackType = AttackType.None;
		// The vertical range is position.Z plus or minus radius, so entities far above or below
		// the blast are not hit.
		foreach (EntityWrapper entity in WorldHandler.GetEntitiesTouchingCircleArea(position.ToVector2(), radius, position.Z - radius, position.Z + radius))
		{
			// Force points from the blast center toward the entity, so knockback pushes outward;
			// an entity exactly at the center gives a zero difference vector.
			Vector3 force = (entity.Position - position).NormalizeReturnSafe();

			HitInfo hitInfo = SharedCombatHandler.CalculateHitInfo(entity, 0, 0, 2, strength, force, attackType, damage);
			// The impulse is the unit direction times strength, so its size depends on strength
			// and not on the entity's distance inside the radius.
			SharedCombatHandler.ApplyDamage(new DamageInfo(new DamageVfx { Type = DamageVfxType.Explosion, Modifier = DamageVfxModifier.None }, DamageSourceType.Other, entity, hitInfo, source, entity.Position, force * strength, attackType));
			SharedCombatHandler.ApplyKnockback(entity, hitInfo);
		}

		ParticleSystem.ApplyExplosion(position, radius, strength * 1f);

		if (vfx)
		{
			int smokeId = ParticleSystem.NewFrameAnimationParticle(position, Explosion3Animation,
				Explosion3, Color.White, 0f, 0f, 1f, true, 8f,
				false, 16f, false);
			ParticleSystem.Drawable[smokeId].SortOffset = 100;

			// The smoke particle also becomes a warm-coloured light source, so it lights its
			// surroundings while its animation plays.
			ParticleSystem.Mask[smokeId].SetFlag(ParticleMasks.Lightsource);
			ParticleSystem.LightSourceComponent[smokeId].Color = new Vector3(1f, 0.7f, 0.15f);
			ParticleSystem.LightSourceComponent[smokeId].Radius = 0.15f;

			// The two shockwaves share radius and duration. The first is flagged as an explosion
			// at 10% of strength; the second is not, at 40%.
			VfxPlayer.PlayShockwave(new VfxShockwave
			{
				Position = position,
				MaxRadius = radius * 3,
				MaxStrength = strength * 0.1f,
				Duration = 0.2f,
				Explosion = true,
				SmokeyDistortion = true
			});

			VfxPlayer.PlayShockwave(new VfxShockwave
			{
				Position = position,
				MaxRadius = radius * 3,
				MaxStrength = strength * 0.4f,
				Duration = 0.2f,
				Explosion = false,
				SmokeyDistortion = true
			});

			VfxPlayer.PlayLightSource(new VfxLightSourceArgs
			{
				Color = Vector3.One * 12,
				Attenuation = new Vector3(1, radius * 3, 0),
				EntityShadows = false,
				TerrainShadows = false,
				Duration = 0.3333333f,
				FadeTime = 0.3333333f,
				FadeType = Fade.FadeType.FadeOverTime,
				Fade = true,
				Offset = new Vector3(0, 0, 8)
			}, position);
		}
		if (screenshake)
		{
			float distanceToPlayer = Vector3.Distance(Globals.Game.Player.Position, position);
			// Shake falls off linearly to zero at 128 units from the player; at 64 units it adds
			// 0.5 × 0.5 = 0.25 trauma.
			Globals.Game.Camera.AddTrauma(0.5f * Math.Clamp(1 - distanceToPlayer / 128, 0, 1));

			// An explosion inside the camera view adds a further 0.4 on top of the distance-based
			// amount.
			if (Globals.Game.Camera.HitBox.Contains(position.ToScreenSpace()))
			{
				Globals.Game.Camera.AddTrauma(0.4f);
			}
		}
	}
}
