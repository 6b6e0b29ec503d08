/*
 * Drives the client-side presentation of a fire elemental: its animation, a looping crackle sound,
 * and hurt and death effects. EntityInitialize loads the animation data and builds a state machine
 * whose transition predicates map the numeric State 0–3 to idle, melee windup, melee and ranged.
 * Each Update turns the entity's facing into an 8-way direction, advances the machine by the frame
 * delta and keeps the crackle at the entity's position. BeforeRender then draws the current frame.
 * On death the crackle is stopped before the death sounds and the particles from the shared parts
 * sheet play.
 */
using Calratec.Combat;
using static Calratec.Combat.DeathHelper;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

public class FireElementalController : AbstractController
{
    /// <summary>
    /// Built in EntityInitialize, which must run before Update or BeforeRender because the field
    /// stays null until then.
    /// </summary>
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    public static readonly SpriteSheet PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/fire_elemental/fire_elemental_parts", 32, 32, Vector2.Zero);
    /// <summary>
    /// Shared by every instance; it makes the death effect break the creature into pieces from
    /// PartsSpriteSheet, rolling frames 0 through 6.
    /// </summary>
    private static readonly DeathPartsArgs DeathPartsArgs = new()
    {
        PartsSpriteSheet = PartsSpriteSheet, BaseVelocity = 30f, DrawNonRollParticlesVertically = false,
        DrawRollParticlesVertically = true, VerticalParticleOffset = new Vector3(0f, 6f, 6f), RandomizeFrames = true,
        RollFrames = [0, 1, 2, 3, 4, 5, 6]
    };
    /// <summary>
    /// Created on the first Update rather than in EntityInitialize and reused after that; OnKilled
    /// stops it.
    /// </summary>
    private AudioEvent _loopingAudioEvent = null!;

    public override void EntityInitialize()
    {
        var spac = SpacDataBase.GetSpacOrNull("fire_elemental_animations");

        // Missing animation data aborts initialization instead of leaving the state machine
        // unbuilt.
        if (spac == null) throw new EntityInitializeException();

        // Each transition's lambda reads State when it is evaluated, so assigning State 2, for
        // example, selects the looping melee animation. Idle loops at 0.6 speed.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
        [
            new State("idle", loop: true, timeScale: 0.6f),
            new State("melee_windup"),
            new State("melee", loop: true),
            new State("ranged")
        ], [
            new Transition("*", "idle", () => State == 0),
            new Transition("*", "melee_windup", () => State == 1),
            new Transition("*", "melee", () => State == 2),
            new Transition("*", "ranged", () => State == 3)
        ]);

        // Starts in idle so the first Draw has a state even before any Update.
        _animationStateMachine.SetState("idle");
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // Set after the default entity offset is applied, changing only its Z component.
        _animationStateMachine.Args.Offset.Z = 16f;
    }

    public override void Update(GameTime gameTime)
    {
        // The ??= assignment runs the factory only while the field is null; the ?. calls below
        // skip the event if creation returned null.
        _loopingAudioEvent ??= AudioEventFactory.CreateAudioEvent(new("event:/creature/fire elemental/fire_elemental_crackle_looping", true), false, false, Entity);
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        _loopingAudioEvent?.SetPosition(Entity.Position);
        _loopingAudioEvent?.Update(Entity.Fdt);
        base.Update(gameTime);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Zero or negative damage is ignored entirely, including the base handling.
        if (damageResult.TotalDamageTaken <= 0) return;

        base.OnDamaged(damageResult);

        // The hurt sound needs a hit above 1 that leaves health positive. With health 10, a
        // 4-damage hit leaves 6 and plays it. A 10-damage hit leaves 0 and stays silent, because
        // the death sounds come from OnKilled.
        if (damageResult.TotalDamageTaken > 1f && (Entity.Health - damageResult.TotalDamageTaken) > 0f)
        {
            Entity.EmitSoundOneShot("event:/creature/fire elemental/fire_elemental_hurt");
        }
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        _loopingAudioEvent?.Stop(true);
        Entity.EmitSoundOneShot("event:/hits/destruction/rock_smash");
        Entity.EmitSoundOneShot("event:/creature/fire elemental/fire_elemental_die");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, deathPartsArgs: DeathPartsArgs);

        // Reports that this controller already emitted its own death sounds.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

}
