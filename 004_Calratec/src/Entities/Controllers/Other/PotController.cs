/*
 * Breakable pot that can be carried and thrown. When the sprite sheet has two rows, the second row
 * holds the carried look: attaching adds ColumnCount to the frame and detaching subtracts it, so
 * frame 2 with 4 columns becomes 6 and then 2 again. Being killed, landing, hitting terrain while
 * thrown or being collected all call Die, which the Died flag limits to one run.
 */
namespace Calratec.Entities.Controllers.Other;
using Graphics;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Sound;
using DorleZa.Shared.Attributes;

public class PotController : VariableTextureController
{
	private bool _changeFrame;

	public bool Died = false;

    public override void EntityInitialize()
	{
		if (Parameters.GetStringNullIfEmpty("texture") != null)
		{
			base.EntityInitialize();
		}
		else
		{
			// Without a texture parameter, the starting frame is a column chosen from the entity
			// id.
			Entity.Frame = EntityHelper.GetEntityIdBasedRandom(Entity.Id, Entity.SpriteSheet.ColumnCount, 21537381);
		}
		if (Entity.SpriteSheet.RowCount == 2)
		{
			_changeFrame = true;
		}
	}

	public override void OnAttached(EntityWrapper carrierEntity)
	{
		Entity.EmitSoundOneShot("event:/player/interact/pick_up_pot");
		if (_changeFrame)
		{
			Entity.Frame += Entity.SpriteSheet.ColumnCount;
		}
	}

	public override void OnDetached(EntityWrapper detachedEntity)
	{
		if (_changeFrame)
		{
			Entity.Frame -= Entity.SpriteSheet.ColumnCount;
		}
	}

	private void Die(DamageResult damage)
	{
		if (Died)
		{
			return;
		}

		Died = true; 

		Entity.Visible = false;
		ComponentExtension.RemoveFlag(ref Entity.MaskRef, Component.AffectedByWind);
		Entity.EmitSoundOneShot("event:/hits/destruction/pot_smash");
		// Debris inherits half the pot's velocity plus the hit's knockback scaled by 1.1.
		Vector3 velocity = Entity.Velocity / 2;
		if (damage != null)
		{
			velocity += damage.HitInfo.KnockbackDirection * damage.HitInfo.Knockback * 1.1f;
		}
		
		SpawnParticlesBase(Entity.SpriteSheet, Entity.Frame, Parameters, Entity.Position + Entity.Velocity * Entity.Fdt, 10, 130, 15, 0, 0, velocity);
	}

	public override void OnDamaged(DamageResult damageResult)
	{
		// Pots take hits without floating damage numbers.
		damageResult.DamageInfo.ShowDamageText = false;
	}

	public override OnKilledBehaviour OnKilled(EntityKillInfo info)
	{
		Die(info.DamageResult);
		// Die has already emitted the smash sound.
		return OnKilledBehaviour.PlayedCustomSound;
	}

	public override void OnHitTheGround()
	{
		Die(null);
	}

	public override void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
	{
		if (Entity.IsThrown)
		{
			Die(null);
		}
	}

	public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
	{
		if (entityRemoveInfo.RemoveType == EntityRemoveType.Collected)
		{
			Die(null);
		}
	}
}
