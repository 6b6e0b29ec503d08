/*
 * Runs a turtle on the client. SharedTurtleBehaviour handles movement and collision response,
 * while this controller animates the five turtle states and tracks whether the turtle counts as
 * thrown. The is_explosive parameter selects a bomb-skinned copy of the turtle SPAC. Together with
 * the thrown flag, the previous velocity and a velocity threshold, it lets ShouldExplode decide
 * whether a collision skips the usual response. OnThrown starts the thrown window, Update counts
 * it down or ends it early, and OnAttached clears it.
 */
using Calratec.Combat;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using ObteRa.Entities.ControllerSets.TurtleNew;
using Calratec.Database;

namespace Calratec.Entities.Controllers.TurtleNewController;

public class TurtleController : AbstractController
{
	private EntitySpacAnimationStateMachine _animationStateMachine = null!;
	private bool _isExplosive;
	private float _velocityThresholdForExplosion;

	private bool _isThrown;
	private float _isConsideredThrownDurationTimer;

	public override void EntityInitialize()
	{
		_isExplosive = Parameters.GetBool("is_explosive", false);

		// Explosive turtles share one cached reskinned SPAC under the explosive_turtle key; others
		// load new_turtle_animations directly.
		var animations = _isExplosive
			? SpacCopyManager.GetCachedSkin("explosive_turtle", CreateExplodingTurtleSpac)
			: SpacDataBase.GetSpacOrCrash("new_turtle_animations");

		_animationStateMachine = new EntitySpacAnimationStateMachine(animations, [
				new State("idle", true),
				new State("walk", true),
				new State("shell"),
				new State("withdraw"),
				new State("emerge")
			],
			[
				new Transition
					("*", "idle", () => State == TurtleStates.Idle),
				new Transition
					("*", "walk", () => State == TurtleStates.Walk),
				new Transition
					("*", "shell", () => State == TurtleStates.Shell),
				new Transition
					("*", "withdraw", () => State == TurtleStates.Withdraw),
				new Transition
					("*", "emerge", () => State == TurtleStates.Emerge),
			]
		);
		_animationStateMachine.SetState("idle");
		Entity.UsesSpac = true;

		_animationStateMachine.Args = SpacRenderingArgs.Default;
		_animationStateMachine.Args.SetDefaultEntityOffset(Entity);

		// A missing threshold parameter reads as 0.
		_velocityThresholdForExplosion = Parameters.GetFloat("velocity_threshold_for_explosion", 0);
	}

	public override void Update(GameTime gameTime)
	{
		SharedTurtleBehaviour.Update(Entity, State);

		var currentState = _animationStateMachine.CurrentState;
		if (currentState.StateName == "walk")
		{
			// The walk plays at normal rate at 19.2 units per second of movement.
			currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 19.2f;
		}

		_animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
		_animationStateMachine.Update(Entity, Entity.Fdt);

		if (_isThrown)
		{
			// The timer counts down by frame time; when it reaches zero the flag clears and Update
			// ends.
			_isConsideredThrownDurationTimer -= Entity.Fdt;
			if (_isConsideredThrownDurationTimer <= 0)
			{
				_isThrown = false;
				return;
			}

			const float stoppedThrownThreshold = 1f;
			const float stoppedThrownMinimumDuration = 5f;
			// Once 5 seconds or less remain, a planar speed of 1 or less also ends the window
			// early, so a thrown turtle that has come to rest stops counting as thrown. With more
			// than 5 seconds left, slow movement does not end it.
			if (_isConsideredThrownDurationTimer <= stoppedThrownMinimumDuration &&
			    Entity.Velocity2.Length() <= stoppedThrownThreshold)
			{
				_isThrown = false;
				_isConsideredThrownDurationTimer = 0;
			}
		}
	}

	public override void OnServerSetState(int state)
	{
		if (state == TurtleStates.Withdraw)
		{
			// Entering Withdraw halts the turtle before the base handler runs.
			Entity.Velocity = Vector3.Zero;
		}

		base.OnServerSetState(state);
	}

	public override void BeforeRender()
	{
		_animationStateMachine.Draw(Entity);
	}

	public override void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
	{
		// When ShouldExplode is true, the bounce handling is skipped and velocity is left as
		// passed in.
		if (SharedTurtleBehaviour.ShouldExplode(Entity, _isExplosive, _isThrown, previousVelocity,
			    _velocityThresholdForExplosion))
		{
			return;
		}

		SharedTurtleBehaviour.OnTerrainCollision(previousVelocity, ref velocity);
	}

	public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
		Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
	{
		if (SharedTurtleBehaviour.ShouldExplode(Entity, _isExplosive, _isThrown, thisOldVelocity,
			    _velocityThresholdForExplosion))
		{
			// An exploding collision reports false with a zero override velocity.
			overrideVelocity = new Vector3();
			return false;
		}

		return SharedTurtleBehaviour.OnEntityCollision(Entity, otherEntity, thisOldVelocity, thisNewVelocity,
			otherOldVelocity, otherNewVelocity, out overrideVelocity);
	}

	public override OnKilledBehaviour OnKilled(EntityKillInfo info)
	{
		Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
		VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine);
		return OnKilledBehaviour.PlayedCustomSound;
	}

	public override void OnThrown(EntityWrapper throwingEntity)
	{
		_isThrown = true;
		_isConsideredThrownDurationTimer = ServerTurtleController.IsConsideredThrownDuration;
		base.OnThrown(throwingEntity);
	}

	public override void OnAttached(EntityWrapper carrierEntity)
	{
		// Being carried cancels any pending throw and zeroes velocity and acceleration, so an
		// earlier throw no longer counts once the turtle is picked up.
		_isThrown = false;
		_isConsideredThrownDurationTimer = 0;
		Entity.Velocity = Vector3.Zero;
		Entity.Acceleration = Vector3.Zero;

		base.OnAttached(carrierEntity);
	}

	private static Spac CreateExplodingTurtleSpac()
	{
		// The bomb skin is the turtle SPAC copied with four replacement 32 by 32 sheets from the
		// turtle1 folder.
		var copy = SpacDataBase.GetSpacOrCrash("new_turtle_animations");

		const string spriteSheetsPath = "media/sprites/creatures/wildlife/turtle1/";
		return copy.GetCopyWithOtherSpriteSheets([
			Content.SpriteSheet(spriteSheetsPath + "turtle_bomb_idle", 32, 32),
			Content.SpriteSheet(spriteSheetsPath + "turtle_bomb_shell", 32, 32),
			Content.SpriteSheet(spriteSheetsPath + "turtle_bomb_walk", 32, 32),
			Content.SpriteSheet(spriteSheetsPath + "turtle_bomb_withdraw", 32, 32)
		]);
	}
}
