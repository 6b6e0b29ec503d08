/*
 * Skull enemy controller whose animation follows the controller's State through three states,
 * using a palette-swapped sprite sheet chosen by the "Palette Row" parameter. Initialization can
 * move the entity into a summoner's faction, apply an entry stun and set air friction. It must
 * finish before Update, BeforeRender or OnKilled, which use the state machine. A bite VFX message
 * plays a bite effect in front of the skull, and subclasses extend these overrides by calling the
 * base versions.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using ObteRa.Entities.ControllerSets.JumpingSkull;

namespace Calratec.Entities.Controllers.JumpingSkullController;

/// <summary>
/// Declares the palette row parameter with default 0; its name matches PaletteRowKey, which GetInt
/// reads below with the same fallback.
/// </summary>
[ControllerParameter("Palette Row", 0)]
public class JumpingSkullController : AbstractController
{
    public const string PaletteRowKey = "Palette Row";
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    public FactionMask SummonerFactionMask;

    public override void EntityInitialize()
    {
        SummonerFactionMask = Parameters.GetEnum("summoner-faction", FactionMask.None);
        // When a summoner faction is given, the entity's own faction flag is removed from its
        // faction component's mask and the summoner's mask is assigned, so the skull sides with
        // its summoner. Without one, the faction stays as it was.
        if (SummonerFactionMask != FactionMask.None)
        {
            Entity.FactionComponentRef.FactionMask.RemoveFlag(Entity.FactionMask);
            Entity.FactionMask = SummonerFactionMask;
        }

        // Create animation state machine with idle, jump, and bite states
        var spac = SpacDataBase.GetSpacOrNull("skull_animations");
        if (spac == null)
        {
            throw new EntityInitializeException();
        }

        var paletteRow = Parameters.GetInt(PaletteRowKey, 0);

        // Swaps in the version of the sprite data recolored with the chosen palette row; row 0 is
        // used when the parameter is absent.
        spac = spac.GetVersionWithPalette("media/sprites/creatures/hostiles/cursed_skull3/skull_palette", paletteRow);

        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac,
            new[]
            {
                new State("idle"),
                new State("jump"),
                new State("bite"),
            },
            new Transition[]
            {
                // Transitions based on state
                new("*", "idle", () => State == (int)JumpingSkullState.Idle),
                new("*", "jump", () => State == (int) JumpingSkullState.Jump),
                new("*", "bite", () => State == (int) JumpingSkullState.Bite),
            });

        _animationStateMachine.SetState("idle", false);

        // set this here, doesnt need to be set everytime in update
        Entity.UsesSpac = true;

        // Setup rendering args
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

        // enter stun if stun is given , occurs when this skull is spawned as a result of getting summoned
        var stun = Parameters.GetFloat("stun");
        // Only a positive stun value stuns; zero or a negative value leaves the skull active at
        // once.
        if (stun > 0)
        {
            Entity.Stun(stun, false);
        }
        
        Entity.AirFriction = 0.9999;
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        if (vfx == (byte)SkullControllerVfxMessage.Bite)
        {
            // The effect appears 30 units ahead along the facing direction. It lies flat on the
            // horizontal plane with a white tint, and its angle is not overridden.
            VfxPlayer.PlaySpacAnimation("vfx_bite", "bite",
                Entity.Position + Entity.Direction.DirectionToVector3() * 30, new SpacRenderingArgs
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false
                });
        }
        
        base.ReceiveEntityVfxMessage(vfx);
    }

    public override void Update(GameTime gameTime)
    {
        // Update animation direction
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        
        base.Update(gameTime);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Play custom Jumping Skull death sound
        Entity.EmitSoundOneShot("event:/creature/jumping_skull/jumping_skull_die");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine);
        return OnKilledBehaviour.PlayedCustomSound;
    }
}
