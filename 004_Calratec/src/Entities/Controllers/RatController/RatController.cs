/*
 * Drives a rat's SPAC animation from its creature state and handles its client-side effects. Every
 * transition goes from any state to the animation that matches State. Update rescales the run
 * animation to actual movement speed and advances the machine, and BeforeRender draws it. VFX
 * messages trigger a bite sprite or a dust puff, and damage and death emit rat sounds; death also
 * hands the animation machine to the small creature death handler.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.RatController;

/// <summary>
/// The scale parameter, default 1, sizes the rendered animation and also slows the run animation in
/// Update.
/// </summary>
[ControllerParameter("scale", 1f)]
public class RatController : AbstractController
{
	private EntitySpacAnimationStateMachine _animationStateMachine = null!;
	public ParticleEmitter? DustParticleEmitter;
	private float _chargeVfxInterval = 0.15f;
	private float _chargeVfxTimer;
	private bool _playChargeVfx;

	public override void EntityInitialize()
	{
		// Initialization throws when the rat_animations SPAC is missing rather than run without a
		// state machine.
		var animations = SpacDataBase.GetSpacOrNull("rat_animations");
		if (animations is null)
		{
			throw new EntityInitializeException();
		}

		_animationStateMachine = new EntitySpacAnimationStateMachine(animations, [
				new State("idle", true, null, 0.8f),
				new State("run", true),
				new State("attack", false, null, 1f),
				new State("land", false, null, 0.7f),
				new State("tail_wag", true),
			],
			[
				new Transition
					("*", "idle", () => State == CreatureStates.Normal),
				new Transition
					("*", "run", () => State is CreatureStates.Charging or CreatureStates.Chasing),
				new Transition
					("*", "attack", () => State == RatEntityStates.StartChasing),
				new Transition("*", "tail_wag", () => State == CreatureStates.Scared),
				new Transition("*", "land", () => State == RatEntityStates.ChasingLanded)
			]
		);
		_animationStateMachine.SetState("idle");
		Entity.UsesSpac = true;

		_animationStateMachine.Args = SpacRenderingArgs.Default;
		_animationStateMachine.Args.SetDefaultEntityOffset(Entity);
		_animationStateMachine.Args.Scale = Parameters.GetFloat("scale", 1f);

		DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("footstep_poof");
	}

	public override void Update(GameTime gameTime)
	{
		// TimeScale is set on the state active before this frame's Update, which may still switch
		// states.
		var currentState = _animationStateMachine.CurrentState;
		if (currentState.StateName == "run")
		{
			switch (State)
			{
				case CreatureStates.Charging:
					// DistanceWalked / Fdt is speed per second, so the run plays at normal rate at
					// 88 units per second when charging and 105 when chasing. Example: 1.32 walked
					// in 1/60 s is 79.2 per second, giving 0.9 when charging.
					currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 88f;
					break;
				case CreatureStates.Chasing:
					currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 105;
					break;
			}
		}

		_animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
		if (_animationStateMachine.CurrentState.StateName == "run")
		{
			// Dividing the step by Args.Scale slows the run for larger rats; scale 2 plays it at
			// half rate.
			_animationStateMachine.Update(Entity, Entity.Fdt / _animationStateMachine.Args.Scale);
		}
		else
		{
			_animationStateMachine.Update(Entity, Entity.Fdt);
		}

		base.Update(gameTime);
	}

	public override void ReceiveEntityVfxMessage(byte vfx)
	{
		switch (vfx)
		{
			case RatEntityVfx.Bite:
			{
				Entity.EmitSoundOneShot("event:/creature/generic beast/beast_bite_small");
				var dir = Entity.Direction.DirectionTo8IntDirection();
				// Directions 3 to 5 of the 8-way index mirror the bite sprite, and the angle is
				// the facing angle less a quarter turn.
				var flip = dir is >= 3 and <= 5;
				var angle = -1.5707964f + Entity.Direction.DirectionToAngle();
				// The bite appears 20 units ahead along the facing, shifted by Vector3.Up times
				// -4.
				var offset = Entity.Direction.DirectionToVector3() * 20 + Vector3.Up * -4;
				VfxPlayer.PlaySpacAnimation("vfx_bite", "bite", Entity,
					new SpacRenderingArgs
					{
						Scale = 0.6f, Is3D = false, Horizontal3DPlane = true, TintColor = Vector4.One,
						AllowAngleOverride = false, Angle = angle, Flip = flip, Offset = offset
					}, 1f);
				break;
			}
			case RatEntityVfx.Dust:
			{
				if (DustParticleEmitter is null)
				{
					return;
				}

				DustParticleEmitter.AmountSpawned = 1;
				DustParticleEmitter.Position = Entity.Position + new Vector3(0, 16, 0);
				// A negative particle index ends the loop early.
				for (int i = 0; i < DustParticleEmitter.AmountSpawned; i++)
				{
					var particle = DustParticleEmitter.SpawnParticle();
					if (particle < 0)
					{
						break;
					}

					DustParticleEmitter.SetParticleProperties(particle);
				}

				break;
			}
		}

		base.ReceiveEntityVfxMessage(vfx);
	}

	public override void OnDamaged(DamageResult damageResult)
	{
		if (damageResult.TotalDamageTaken <= 0)
		{
			return;
		}

		// The hurt sound needs more than 1 damage and health left after the hit. Zero or negative
		// damage already returned above without reaching the base handler.
		if (damageResult.TotalDamageTaken > 1 && Entity.Health - damageResult.TotalDamageTaken > 0)
		{
			Entity.EmitSoundOneShot("event:/creature/Large Rat/large_rat_hurt");
		}

		base.OnDamaged(damageResult);
	}

	public override OnKilledBehaviour OnKilled(EntityKillInfo info)
	{
		Entity.EmitSoundOneShot("event:/hits/destruction/gore");
		Entity.EmitSoundOneShot("event:/creature/Large Rat/large_rat_die");
		VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine,
			size: CreatureDeathHandler.Size.Small);
		return OnKilledBehaviour.PlayedCustomSound;
	}

	public override void BeforeRender()
	{
		_animationStateMachine.Draw(Entity);
	}
}
