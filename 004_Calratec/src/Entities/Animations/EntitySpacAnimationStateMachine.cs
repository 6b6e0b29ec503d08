/*
 * Runs a spac-based state machine for an entity. The base class advances the states, and this
 * class plays the VFX triggers of each new frame, hands drawing to the deferred renderer and can
 * pin the shown frame. Update should run before drawing so the current frame and PreviousFrame are
 * fresh. Trigger handling matches AnimationStateMachine.Update: hidden triggers are skipped, and
 * each new sprite array fires its triggers once.
 */
using System.Collections.Generic;
using Calratec.Entities.Ai;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Animations;

public class EntitySpacAnimationStateMachine : AbstractSpacAnimationStateMachine
{
    public SpacRenderingArgs Args;
    public SpacSkins Skins;
    public SpacFrame? PreviousFrame = null;

    /// <summary>
    /// When set, each frame request forces the current state to this index, freezing the displayed
    /// frame.
    /// </summary>
    public int? LockFrameIndex = null;

    public EntitySpacAnimationStateMachine(Spac spac,
                                           IEnumerable<DorleZa.Shared.SpacSystem.State> states,
                                           IEnumerable<Transition> transitions) : base(spac, states, transitions)
    {
    }

    public void Update(EntityWrapper entity, float dt)
    {
        base.Update(dt);

        var frame = CurrentState.GetCurrentFrame();

        // Compared by sprite array reference, so a frame fires its triggers only when it first
        // appears; the first update always fires.
        if (PreviousFrame == null || frame.Sprites != PreviousFrame.Value.Sprites)
        {
            PreviousFrame = frame;

            if (frame.Triggers != null)
            {
                foreach (var vfxTrigger in frame.Triggers)
                {
                    if (vfxTrigger.Hidden)
                    {
                        continue;
                    }

                    var args = new SpacRenderingArgs()
                    {
                        Offset = vfxTrigger.Offset.ToVector3Xy(),
                        Angle = vfxTrigger.Angle,
                        DepthOffset = vfxTrigger.DepthOffset,
                        Flip = vfxTrigger.Flip,
                        TintColor = new Vector4(1, 1, 1, vfxTrigger.Opacity),
                        Scale = vfxTrigger.Scale,
                        Is3D = true
                    };

                    if (vfxTrigger.AttachToEntity)
                    {
                        VfxPlayer.PlaySpacAnimation(
                            vfxTrigger.SpacId,
                            vfxTrigger.AnimationName,
                            entity,
                            args);
                    }
                    else
                    {
                        VfxPlayer.PlaySpacAnimation(
                            vfxTrigger.SpacId,
                            vfxTrigger.AnimationName,
                            entity.Position,
                            args);
                    }
                }
            }
        }
    }

    public void Draw(EntityWrapper entity)
    {
        // Only args marked 3D are rendered. Otherwise a warning is logged on every call and
        // nothing is drawn.
        if (Args.Is3D)
        {
            DeferredRenderer.RegisterEntitySpac(entity, this);
        }
        else
        {
            WarningHelper.Warning($"Entity {entity} with controller {entity.Controller} does not have proper spac args set up.");
        }
    }

    /// <summary>
    /// Registers this machine for drawing a creature's death, with no 3D check.
    /// </summary>
    public void Draw(CreatureDeathHandler creatureDeathHandler)
    {
        DeferredRenderer.RegisterDeathSpac(creatureDeathHandler, this);
    }

    public override SpacFrame GetCurrentSpacFrame()
    {
        // SetIndex changes the current state itself, so the locked index stays in the state and is
        // not only used for the returned frame.
        if (LockFrameIndex is int lockFrameIndex)
        {
            CurrentState.SetIndex(lockFrameIndex);
            return CurrentState.GetCurrentFrame();
        }

        return base.GetCurrentSpacFrame();
    }
}
