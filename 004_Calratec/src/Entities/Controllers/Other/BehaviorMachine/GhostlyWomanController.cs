/*
 * Animates a ghostly woman with a two-state machine in which State 0 selects looping idle and
 * State 1 selects attack. Update feeds the machine the entity's 8-way facing and frame delta, and
 * BeforeRender draws it. On death the animation machine goes to the creature death effect.
 * Projectile hits are answered with false.
 */
using System.Diagnostics.CodeAnalysis;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using DorleZa.Shared.Helpers;
using AnimationState = DorleZa.Shared.SpacSystem.State;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

public class GhostlyWomanController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;

    public override void EntityInitialize()
    {
        // Unlike the controllers that use GetSpacOrNull, this result is not null-checked here.
        var spac = SpacDataBase.GetSpacOrCrash("ghostly_woman_animations");

        // The lambdas read State on each evaluation, so changing State between 0 and 1 switches
        // the animation.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
        [
            new AnimationState("idle", loop: true),
            new AnimationState("attack")
        ], [
            new Transition("*", "idle", () => State == 0),
            new Transition("*", "attack", () => State == 1),
        ]);

        _animationStateMachine.SetState("idle");
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // The current animation machine is passed to the death effect.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    /// <summary>
    /// Returns false for every projectile id and spell without inspecting either.
    /// </summary>
    public override bool OnProjectileHit(int id, CastSpell spell) => false;
}
