/*
 * Runs a squirrel's two-state SPAC animation: run when scared or charging, idle when normal, with
 * the run rate matched to distance walked. Hits play a squeak. Death plays a small gore sound and
 * passes the animation to the small death handler. Landing leaves blood splatters, more of them
 * when the squirrel is nearly dead.
 */
using Calratec.Combat;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Calratec.Database;
using DorleZa.Shared;

namespace Calratec.Entities.Controllers.SquirrelController;

public class SquirrelController : AbstractController
{
	private EntitySpacAnimationStateMachine _animationStateMachine = null!;


	public override void EntityInitialize()
	{
		State = CreatureStates.Normal;

		// A missing squirrel_new_animations SPAC aborts initialization with an exception.
		var animations = SpacDataBase.GetSpacOrNull("squirrel_new_animations");
		if (animations is null)
		{
			throw new EntityInitializeException();
		}

		_animationStateMachine = new EntitySpacAnimationStateMachine(animations, [
				new State("idle", true),
				new State("run", true),
			],
			[
				new Transition
					("*", "run", () => State is CreatureStates.Scared or CreatureStates.Charging),
				new Transition
					("*", "idle", () => State == CreatureStates.Normal)
			]
		);
		_animationStateMachine.SetState("idle");
		Entity.UsesSpac = true;

		_animationStateMachine.Args = SpacRenderingArgs.Default;
		_animationStateMachine.Args.SetDefaultEntityOffset(Entity);
	}

	public override void Update(GameTime gameTime)
	{
		var currentState = _animationStateMachine.CurrentState;
		if (currentState.StateName == "run")
		{
			// The run plays at normal rate when the squirrel moves 76.698006 units per second;
			// half that speed gives half rate.
			currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 76.698006f;
		}

		_animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
		_animationStateMachine.Update(Entity, Entity.Fdt);

		base.Update(gameTime);
	}

	public override void OnDamaged(DamageResult damageResult)
	{
		// Zero or negative damage makes no squeak and skips the base handler.
		if (damageResult.TotalDamageTaken <= 0)
		{
			return;
		}

		Entity.EmitSoundOneShot("event:/creature/critters/critter_squeek");
		base.OnDamaged(damageResult);
	}

	/// <summary>
	/// Returns PlayedCustomSound because the gore sound is emitted here.
	/// </summary>
	public override OnKilledBehaviour OnKilled(EntityKillInfo info)
	{
		Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
		VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine,
			size: CreatureDeathHandler.Size.Small);
		return OnKilledBehaviour.PlayedCustomSound;
	}

	public override void OnHitTheGround()
	{
		// At 1 health or less, three spurts land at random offsets scaled by 1.5; otherwise one
		// lands at the position.
		if (Entity.Health <= 1)
		{
			ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
				ParticleHelper.GroundBloodParticle.Spurt);
			ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
				ParticleHelper.GroundBloodParticle.Spurt);
			ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
				ParticleHelper.GroundBloodParticle.Spurt);
		}
		else
		{
			ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position, ParticleHelper.GroundBloodParticle.Spurt);
		}

		base.OnHitTheGround();
	}

	public override void BeforeRender()
	{
		_animationStateMachine.Draw(Entity);
	}
}
