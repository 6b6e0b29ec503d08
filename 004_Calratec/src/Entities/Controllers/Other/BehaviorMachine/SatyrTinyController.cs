/*
 * Animates the tiny satyr as two sprite layers, a body and a head. Two state machines are built
 * with identical states and transitions, so both react to the same creature state.
 * EntityInitialize loads both palette-recoloured collections for the palette_row parameter, aligns
 * them on one random start time and raises gravity. Update scales the run speed from movement,
 * then advances body and head with the same direction and Fdt, and BeforeRender draws the body
 * before the head. On death it emits its own sounds and gives the VFX player the static
 * DeathPartsArgs and palette instead of an animation machine.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using static Calratec.Combat.DeathHelper;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

[ControllerParameter("palette_row", 0)]
public class SatyrTinyController : AbstractController
{
    public static readonly SpriteSheet PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/satyr_tiny/satyr_tiny_parts", 16, 16);

    /// <summary>
    /// Shared by every instance. The death effect takes its parts from PartsSpriteSheet, with
    /// RollFrames 0 and 1, randomized frames and only rolling particles drawn vertically.
    /// </summary>
    private static readonly DeathPartsArgs DeathPartsArgs = new()
    {
        PartsSpriteSheet = PartsSpriteSheet,
        BaseVelocity = 30f,
        DrawNonRollParticlesVertically = false,
        DrawRollParticlesVertically = true,
        VerticalParticleOffset = new(0, 7, 6),
        RandomizeFrames = true,
        RollFrames = [0,1]
    };

    private const string PalettePath = "media/sprites/creatures/hostiles/satyr_tiny/satyr_palette";
    
    private int _paletteRow;

    private EntitySpacAnimationStateMachine _bodyAnimationStateMachine = null!;
    
    private EntitySpacAnimationStateMachine _headAnimationStateMachine = null!;

    public override void EntityInitialize()
    {
        _paletteRow = Parameters.GetInt("palette_row", 0);
        var bodyAnimationCollection = SpacCopyManager.GetPaletteVersion("satyr_tiny_body_animations", PalettePath, _paletteRow);
        var headAnimationCollection = SpacCopyManager.GetPaletteVersion("satyr_tiny_head_animations", PalettePath, _paletteRow);
        // Aim and Walking both map to run. The head machine below repeats these lists exactly, so
        // the two layers are switched by the same conditions.
        _bodyAnimationStateMachine = new EntitySpacAnimationStateMachine(bodyAnimationCollection, [
            new State("idle", true, timeScale: 0.8f),
            new State("run", true, timeScale: 1.2f),
            new State("attack")
        ], [
            new Transition("*", "idle", () => State == (int)CreatureState.Passive),
            new Transition("*", "run", () => State is (int)CreatureState.Aim or (int)CreatureState.Walking),
            new Transition("*", "attack", () => State == (int)CreatureState.Attack),
        ]);
        _bodyAnimationStateMachine.SetState("idle", false);
        
        _headAnimationStateMachine = new EntitySpacAnimationStateMachine(headAnimationCollection, [
            new State("idle", true, timeScale: 0.8f),
            new State("run", true, timeScale: 1.2f),
            new State("attack")
        ], [
            new Transition("*", "idle", () => State == (int)CreatureState.Passive),
            new Transition("*", "run", () => State is (int)CreatureState.Aim or (int)CreatureState.Walking),
            new Transition("*", "attack", () => State == (int)CreatureState.Attack),

        ]);
        _headAnimationStateMachine.SetState("idle", false);

        Entity.UsesSpac = true;
        _bodyAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _bodyAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);
        
        _headAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _headAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);

        // Both machines are advanced by the same random time between 0 and the idle state's base
        // duration. This keeps body and head on the same frame while letting each satyr start at a
        // different point of its idle loop.
        var duration = _bodyAnimationStateMachine.CurrentState.GetBaseDuration();
        var randomStateIndex = RandomHelper.NextFloat(SharedGlobals.Random, 0, duration);
        _bodyAnimationStateMachine.Update(randomStateIndex);
        _headAnimationStateMachine.Update(randomStateIndex);

        Entity.GravityScale = 1.5f;
    }

    public override void Update(GameTime gameTime)
    {
        var currentBodyState = _bodyAnimationStateMachine.CurrentState;
        var currentHeadState = _headAnimationStateMachine.CurrentState;
        // Only the body's state name is checked, and the head receives the same value. With a
        // ratio of 70, Walking gives 70/35 = 2.0 and Aim gives 70/60 ≈ 1.17, replacing the 1.2
        // given to run at construction. Passive or Attack leaves TimeScale unchanged.
        if (currentBodyState.StateName == "run")
        {
            switch (State)
            {
                case (int)CreatureState.Walking:
                    currentBodyState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 35f;
                    currentHeadState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 35f;
                    break;
                case (int)CreatureState.Aim:
                    currentBodyState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 60f;
                    currentHeadState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 60f;
                    break;
            }
        }

        // Body and head get the same direction and Fdt each frame so their frames stay matched.
        _bodyAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _bodyAnimationStateMachine.Update(Entity, Entity.Fdt);
        
        _headAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _headAnimationStateMachine.Update(Entity, Entity.Fdt);
    }
    
    public override void BeforeRender()
    {
        // Body is drawn first and head second, so the head layer sits on top.
        _bodyAnimationStateMachine.Draw(Entity);
        _headAnimationStateMachine.Draw(Entity);
    }
    
    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // The hurt sound plays only for hits above 1 damage that leave health above 0. Zero or
        // negative damage returns early and skips base.OnDamaged entirely.
        if (damageResult.TotalDamageTaken > 1.0f && Entity.Health - damageResult.TotalDamageTaken > 0f)
        {
            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Satyr/small/satyr_small_hurt");
        }
        
        base.OnDamaged(damageResult);
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Satyr/small/satyr_small_die");
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/destruction/gore_small");
        
        // No state machine is passed here. The parts come from DeathPartsArgs, size is None, and
        // the palette path and row read in EntityInitialize recolour them.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, 
            deathPartsArgs: DeathPartsArgs,
            size: CreatureDeathHandler.Size.None,
            palettePath: PalettePath,
            paletteRow: _paletteRow);
        
        return OnKilledBehaviour.PlayedCustomSound;
    }
}
