/*
 * Plays out a creature's death, either holding the current pose under a red flash for a short
 * fixed time or letting the death animation run to its end, and then shows a poof effect and
 * optionally spawns body parts. The owner calls Update each frame and BeforeRender to draw the
 * animation machines with this handler. Update passes time to Finish, which counts down
 * ExtraDeathTime and PoofTime, plays the poof once through HasPlayedDeathVfx, and sets Finished.
 * Tint and position are copied from the target at construction.
 */
using System.Collections.Generic;
using Calratec.Combat;
using Calratec.Entities.Animations;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Calratec.Database;
using Calratec.Graphics;
using Shared.Entity;
using Calratec.Entities;

namespace Calratec.Graphics.VFX;

public class CreatureDeathHandler
{
    public enum Size
    {
        None,
        Tiny,
        Small,
        Medium,
        Large,
    } 
    
    public bool  Finished;
    public bool HasPlayedDeathVfx;
    public Vector4 TintColor;
    public Vector3 Position;
    
    public float ExtraDeathTime;
    public float PoofTime;
    
    public bool FreezeAnimation;
    
    private readonly EntityWrapper _target;
    private readonly DamageResult _outOfHealthDamageResult;
    
    private readonly EntitySpacAnimationStateMachine _baseAnimationStateMachine;
    private readonly List<EntitySpacAnimationStateMachine> _extraAnimationStateMachines;
    
    private readonly DeathHelper.DeathPartsArgs? _deathPartsArgs;
    
    private readonly string _palettePath;
    private readonly int _paletteRow;
    
    private readonly Size _size;

    public CreatureDeathHandler(EntityWrapper target, DamageResult outOfHealthDamageResult, EntitySpacAnimationStateMachine baseAnimationStateMachine,
        List<EntitySpacAnimationStateMachine> extraAnimationStateMachines, DeathHelper.DeathPartsArgs? deathPartsArgs, Size size, string palettePath = null, int paletteRow = 0, float extraDeathTime = 0)
    {
        _target = target;
        _outOfHealthDamageResult = outOfHealthDamageResult;
        _baseAnimationStateMachine = baseAnimationStateMachine;
        _extraAnimationStateMachines = extraAnimationStateMachines;
        _deathPartsArgs = deathPartsArgs;
        _size = size;
        _palettePath = palettePath;
        _paletteRow = paletteRow;
        
        TintColor = target.Color.ToVector4();
        Position = target.Position;

        // An extraDeathTime of 0 selects the default: 0.25 s frozen on the current pose with a red
        // flash instead of playing the animation on.
        if (extraDeathTime == 0)
        {
            extraDeathTime = 0.25f;
            FreezeAnimation = true;
        }

        ExtraDeathTime = extraDeathTime;

        var flashColor = new Vector4(0.75f, 0f, 0f, 0.8f);

        // 'death' animation wasn't played to the player
        if (_baseAnimationStateMachine is null)
        {
            // Passing ExtraDeathTime as dt drains it to 0 in a single call, so with no animation
            // the poof plays, parts spawn and Finished is set before the constructor returns.
            Finish(ExtraDeathTime);
        }
        
        if (FreezeAnimation)
        {
            if (_baseAnimationStateMachine is not null)
            {
                _baseAnimationStateMachine.Args.FlashColor = flashColor;
            }

            if (_extraAnimationStateMachines is not null)
            {
                foreach (var extraAnimationStateMachine in _extraAnimationStateMachines)
                {
                    extraAnimationStateMachine.Args.FlashColor = flashColor;
                }
            }
        }
    }
    
    public void Update(float dt)
    {
		// A frozen death skips all animation updates and spends dt directly on the countdown.
		if (FreezeAnimation)
		{
			Finish(dt);
			return;
		}

		if (_baseAnimationStateMachine is not null)
		{
            _baseAnimationStateMachine.UpdateNoTransitions(dt);

			// From the frame the base animation's current state reports done, each Update passes
			// dt on to Finish.
			if (_baseAnimationStateMachine.CurrentState.IsDone())
	        {
		        _baseAnimationStateMachine.CurrentState.IsDone();
				Finish(dt);
			}
		}
	        
        // Extra machines keep animating every frame, including after the base animation is done.
        if (_extraAnimationStateMachines is not null)
        {
	        foreach (var extraAnimationStateMachine in _extraAnimationStateMachines)
	        {
		        extraAnimationStateMachine.UpdateNoTransitions(dt);
	        }
        }
    }
	
	/// <summary>
	/// Example with ExtraDeathTime 0.25 and dt 0.1: 0.15, then 0.05 (below 0.144, so the poof
	/// plays), then -0.05, which passes the early return, sets Finished and spawns parts on the
	/// third call.
	/// </summary>
	public void Finish(float dt)
	{
		// PoofTime is not set in this class; when an external caller sets it and it runs out, the
		// poof plays even if ExtraDeathTime is still left.
		if (PoofTime > 0f)
		{
			PoofTime -= dt;
			if (PoofTime <= 0f)
			{
				PlayDeathPoof();
			}
		}
		
		if (ExtraDeathTime > 0f)
		{
			ExtraDeathTime -= dt;
			if (ExtraDeathTime < 0.144f)
			{
				PlayDeathPoof();
			}
		}
		if (ExtraDeathTime > 0f)
			return;
			
		
		// Update keeps calling Finish after completion, so this guard keeps parts from spawning
		// more than once.
		if (Finished) return;

		PlayDeathPoof();
        
		Finished = true;

        if (_deathPartsArgs is { } deathPartsArgs)
        {
            DeathHelper.SpawnDeathParts(deathPartsArgs, _target, _outOfHealthDamageResult, _palettePath, _paletteRow);
        }
	}

	private void PlayDeathPoof()
	{
		// The flag makes the poof one-shot across all three call sites; Size.None marks it played
		// but shows nothing.
		if (HasPlayedDeathVfx)
		{
			return;
		}
		
		HasPlayedDeathVfx = true;
        
        if (_size == Size.None)
        {
            return;
        }
        // Tiny and any other unlisted size fall to the default folder.
        var effectFolder = _size switch
        {
            Size.Small => "large2",
            Size.Medium => "three2",
            Size.Large => "four2",
            _ => "medium2"
        };

        // the distance to the entity's feet
        var entityHeight = new Vector3(0f, -8f, 0f);
        // The effect offset defaults to (0, -8, 0); when the current frame has sprites it uses the
        // first sprite's offset shifted by +8 in Y instead.
        if (_baseAnimationStateMachine is not null)
        {
            var spacFrame = _baseAnimationStateMachine.GetCurrentSpacFrame();
            if (spacFrame.Sprites.Length > 0)
            {
                entityHeight = spacFrame.Sprites[0].Offset.ToVector3Xy() + new Vector3(0, 8, 0);
            }
        }
        
        var spacRenderingArgs = new SpacRenderingArgs
        {
            Scale = 1f,
            Is3D = false,
            Horizontal3DPlane = true,
            TintColor = Vector4.One,
            AllowAngleOverride = false,
            Offset = entityHeight
        };
        VfxPlayer.PlaySpacAnimation("vfx_death2", effectFolder, Position, spacRenderingArgs, 1.8f);
	}
	
	public void BeforeRender()
    {
        // Draws the base machine, then each extra machine, passing this handler to each.
        _baseAnimationStateMachine?.Draw(this);
        
        if (_extraAnimationStateMachines is not null)
        {
            foreach (var extraAnimationStateMachine in _extraAnimationStateMachines)
            {
                extraAnimationStateMachine.Draw(this);
            }
        }
    }

}
