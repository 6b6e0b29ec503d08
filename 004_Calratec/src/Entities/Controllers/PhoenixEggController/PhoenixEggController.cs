/*
 * Controls a phoenix egg whose sprite frame follows lost health, so the shell looks more cracked
 * as it is hurt. Update plays a pulse sound once per flash. Whenever the health-derived frame
 * changes, it also plays a crack sound and throws shell shards. OnDamaged caps heavy melee hits,
 * and OnRemove bursts the egg into shards when it is killed.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Math = System.Math;

namespace Calratec.Entities.Controllers.PhoenixEggController;

public class PhoenixEggController : AbstractController
{
	public static readonly SpriteSheet EggSpriteSheet =
		Content.SpriteSheet("media/sprites/creatures/hostiles/phoenix/phoenix_egg", 32, 32);

	public static readonly SpriteSheet ShellSheet =
		Content.SpriteSheet("media/sprites/creatures/hostiles/phoenix/phoenix_egg_parts", 16, 16);

	/// <summary>
	/// Set after the pulse sound plays so it fires once per flash; cleared when the flash alpha
	/// drops back to zero.
	/// </summary>
	private bool _hasPlayedSoundForCurrentPulse;

	public override void EntityInitialize()
	{
		Entity.SpriteSheet = EggSpriteSheet;

		VfxPlayer.PlayAnimation(VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("phoenix_revive"), Entity, 0,
			1, SpriteEffects.None);
	}

	public override void Update(GameTime gameTime)
	{
		if (Entity.FlashColor.W > 0)
		{
			if (!_hasPlayedSoundForCurrentPulse)
			{
				Entity.EmitSoundOneShot("event:/creature/birds/phoenix_egg_pulse");
				_hasPlayedSoundForCurrentPulse = true;
			}
		}
		else
		{
			_hasPlayedSoundForCurrentPulse = false;
		}

		var count = Entity.SpriteSheet.ColumnCount * Entity.SpriteSheet.RowCount;
		var previous = Entity.Frame;
		// The frame is the lost-health fraction times the frame count, truncated. Example: 4
		// frames and 50 of 100 health gives 0.5 * 4 = 2.
		Entity.Frame = (int) (Math.Clamp(1 - Entity.Health / Entity.MaxHealth, 0, 1) * count);
		if (previous != Entity.Frame)
		{
			Entity.EmitSoundOneShot("event:/hits/destruction/egg_crack");
			// One shard is thrown per frame index reached, so later cracks shed more shards.
			for (int i = 0; i < Entity.Frame; i++)
			{
				var random = Globals.ParticleRandom;
				var velocityAmount = random.NextFloat(10, 75);
				var drawable = new Drawable
				{
					Color = Vector4.One, SortOffset = 0, Sprite = ShellSheet, Frame = random.Next(0, 9),
					Offset = new Vector3(0, 1, 0), Vertical = false
				};
				// Shards start at the position advanced one frame by velocity and raised 50 on Z,
				// each showing a random frame 0 to 8 of the parts sheet.
				ParticleHelper.SpawnBouncyPushableParticle(
					Entity.Position + Entity.Velocity * Entity.Fdt + new Vector3(0, 0, 50),
					ParticleHelper.GetRandomDirectionVelocity(velocityAmount), ref drawable);
			}
		}

		base.Update(gameTime);
	}

	public override void OnDamaged(DamageResult damageResult)
	{
		// A melee hit above a third of MaxHealth is cut to that third plus 0.01. Example:
		// MaxHealth 90 turns a 50 hit into 30.01, so melee alone needs at least three hits from
		// full health.
		if (damageResult.DamageInfo.DamageSourceType == DamageSourceType.Melee &&
		    damageResult.TotalDamageTaken > Entity.MaxHealth / 3f)
		{
			damageResult.TotalDamageTaken = Entity.MaxHealth / 3f + 0.01f;
		}
	}

	public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
	{
		// Only a kill bursts the egg; other removals leave no shards or sound.
		if (entityRemoveInfo.RemoveType == EntityRemoveType.Killed)
		{
			for (int i = 0; i < 9; i++)
			{
				var random = Globals.ParticleRandom;
				var velocityAmount = random.NextFloat(10, 75);
				var drawable = new Drawable
				{
					Color = Vector4.One, SortOffset = 0, Sprite = ShellSheet, Frame = random.Next(0, 9),
					Offset = new Vector3(0, 1, 0), Vertical = false
				};
				ParticleHelper.SpawnBouncyPushableParticle(
					Entity.Position + Entity.Velocity * Entity.Fdt + new Vector3(0, 0, 50),
					ParticleHelper.GetRandomDirectionVelocity(velocityAmount), ref drawable);
			}

			Entity.EmitSoundOneShot("event:/hits/destruction/egg_crack");
		}
	}
}
