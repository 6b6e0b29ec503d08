/*
 * Static registry of every running visual effect, with one list per kind. The Play, Create, Emit
 * and Handle methods only construct an effect and append it to its list. Update is driven with the
 * frame's elapsed seconds; it advances each list in a fixed order and then removes entries whose
 * Finished flag is set. Draw renders only the 2D parts. Effects end by setting Finished themselves
 * and are dropped on the next Update. RemoveAll empties every list, including pending delayed
 * animations.
 */
using System.Collections.Generic;
using Calratec.Combat;
using Calratec.Data;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Entities.Animations;
using Calratec.GameModels;
using Calratec.GameModels.Systems;
using Calratec.Graphics.Fonts;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.VFX;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat;
using Shared.Combat.Projectiles;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Graphics.VFX;

public static class VfxPlayer
{
    public static readonly List<VfxSpritesAnimation> Animations = new();
    public static readonly List<VfxFlash> Flashes = new();
    public static readonly List<VfxShockwave> Shockwaves = new();
    /// <summary>
    /// Each light is stored with its unique id, which may be null. Lookups compare only non-blank
    /// ids.
    /// </summary>
    public static readonly List<(VfxLightSource, string)> LightSources = new();
    public static readonly List<VfxFloatingText> FloatingTexts = new();
    public static readonly List<VfxSpacAnimation> SpacAnimations = new();
    /// <summary>
    /// Animations still waiting out their Delay. Update moves them into SpacAnimations.
    /// </summary>
    public static readonly List<VfxSpacAnimation> DelayedSpacAnimations = new();
    public static readonly List<VfxSpring> Springs = new();
    public static readonly List<VfxParticleEmitter> ParticleEmitters = new();
    public static readonly List<CameraShake> CameraShakes = new();
    public static readonly List<CreatureDeathHandler> CreatureDeathHandlers = new();

    /// <summary>
    /// Length of one effect frame at 60 frames per second, in seconds.
    /// </summary>
    public static readonly float SecondsPerVfxFrame = 1 / 60f;

    public static void PlayAnimation(VfxSpritesAnimationModel frameAnimation, EntityWrapper target, float angle = 0, float scale = 1, SpriteEffects spriteEffects = SpriteEffects.None)
    {
        Animations.Add(new VfxSpritesAnimation(frameAnimation.SpriteSheets, frameAnimation.Frames, target, angle, scale, spriteEffects));
    }

    public static void PlayAnimation(VfxSpritesAnimationModel frameAnimation, Vector3 position, float angle = 0, float scale = 1, SpriteEffects spriteEffects = SpriteEffects.None)
    {
        Animations.Add(new VfxSpritesAnimation(frameAnimation.SpriteSheets, frameAnimation.Frames, position, angle, scale, spriteEffects));
    }

    public static void PlaySpacAnimation(string spacId, string animationName, int projectileId, SpacRenderingArgs args)
    {
        AddSpacAnimation(new VfxSpacAnimation(spacId, animationName, projectileId, args, false));
    }

    /// <summary>
    /// Unknown ids are ignored without error. A null TimeScale in the data means normal speed 1.
    /// </summary>
    public static void PlaySpacAnimation(string spacVfxId, Vector3 position)
    {
        VfxSpacAnimationData data = VfxSpacAnimationDataBase.GetAnimationOrNull(spacVfxId);
        if (data == null)
        {
            return;
        }
        AddSpacAnimation(new VfxSpacAnimation(data.SpacId, data.AnimationName, position, data.SpacRenderingArgs, false, data.TimeScale ?? 1f));
    }

    public static void PlaySpacAnimation(VfxSpacAnimationData data, Vector3 position)
    {
        AddSpacAnimation(new VfxSpacAnimation(data.SpacId, data.AnimationName, position, data.SpacRenderingArgs, false, data.TimeScale ?? 1f));
    }

    /// <summary>
    /// renderingArgs is a copy of the struct, so the overridden angle affects only this animation
    /// and leaves the stored data unchanged.
    /// </summary>
    public static void PlaySpacAnimation(VfxSpacAnimationData data, Vector3 position, float overrideAngle)
    {
        var renderingArgs = data.SpacRenderingArgs;
        renderingArgs.Angle = overrideAngle;
        AddSpacAnimation(new VfxSpacAnimation(data.SpacId, data.AnimationName, position, renderingArgs, false, data.TimeScale ?? 1f));
    }

    public static VfxSpacAnimation PlayLoopingSpacAnimation(VfxSpacAnimationData spacAnimation, EntityWrapper target, SpacRenderingArgs args, string uniqueId, float? loopDuration = null)
    {
        return PlayLoopingSpacAnimation(spacAnimation.SpacId, spacAnimation.AnimationName, target, args, spacAnimation.TimeScale, uniqueId, loopDuration);
    }

    /// <summary>
    /// Looping animations go straight into SpacAnimations and skip the delayed list. The first
    /// earlier animation with the same non-empty id is marked finished and removed on the next
    /// Update. With loopDuration null, the loop runs until its target is removed or it is finished
    /// by hand.
    /// </summary>
    public static VfxSpacAnimation PlayLoopingSpacAnimation(string spacId, string animationName, EntityWrapper target, SpacRenderingArgs args, float? timescale, string uniqueId, float? loopDuration = null)
    {
        // Remove old ones
        if (!string.IsNullOrEmpty(uniqueId))
        {
            var exists = SpacAnimations.Find(sa => sa.UniqueId == uniqueId);
            if (exists != null)
            {
                exists.Finished = true;
            }
        }
        VfxSpacAnimation spacAnimation = new(spacId, animationName, target, args, true, timescale ?? 1) { UniqueId = uniqueId, Duration = loopDuration };
        SpacAnimations.Add(spacAnimation);
        return spacAnimation;
    }

    public static void PlaySpacAnimation(string spacId, string animationName, EntityWrapper target, SpacRenderingArgs args, float timeScale = 1f)
    {
        AddSpacAnimation(new VfxSpacAnimation(spacId, animationName, target, args, false, timeScale));
    }

    public static void PlaySpacAnimation(string spacId, string animationName, Vector3 position, SpacRenderingArgs args, float timeScale = 1f)
    {
        AddSpacAnimation(new VfxSpacAnimation(spacId, animationName, position, args, false, timeScale));
    }

    /// <summary>
    /// A Delay of at least float.Epsilon sends the animation to the delayed list. Anything smaller,
    /// including the default 0, starts it immediately.
    /// </summary>
    private static void AddSpacAnimation(VfxSpacAnimation spacAnimation)
    {
        (spacAnimation.Delay >= float.Epsilon ? DelayedSpacAnimations : SpacAnimations).Add(spacAnimation);
    }

    public static void PlayFlash(VfxFlashModel flash, EntityWrapper target)
    {
        Flashes.Add(new VfxFlash(flash.Color, flash.Duration, target, flash.NoFading));
    }

    public static void PlayShockwave(VfxShockwave vfxShockwave)
    {
        Shockwaves.Add(vfxShockwave);
    }

    public static VfxLightSource PlayLightSource(VfxLightSourceArgs args, EntityWrapper entity, string uniqueId = null)
    {
        var lightSource = new VfxLightSource(entity, null, null)
        {
            Args = args
        };
        return PlayLightSource(lightSource, uniqueId);
    }

    public static VfxLightSource PlayLightSource(VfxLightSourceArgs args, int? projectileId, string uniqueId = null)
    {
        var lightSource = new VfxLightSource(null, projectileId, null)
        {
            Args = args
        };
        return PlayLightSource(lightSource, uniqueId);
    }

    public static VfxLightSource PlayLightSource(VfxLightSourceArgs args, Vector3 position, string uniqueId = null)
    {
        var lightSource = new VfxLightSource(null, null, position)
        {
            Args = args
        };
        return PlayLightSource(lightSource, uniqueId);
    }

    /// <summary>
    /// For a non-blank id already in use, the existing light is returned and the new one is
    /// dropped, so callers must keep the returned instance. List.Find on tuples returns the default
    /// (null, null) when nothing matches, which the Item2 check detects. Blank ids always add a new
    /// entry.
    /// </summary>
    private static VfxLightSource PlayLightSource(VfxLightSource lightSource, string uniqueId)
    {
        if (!string.IsNullOrWhiteSpace(uniqueId))
        {
            var existingTuple = LightSources.Find(lt => lt.Item2 == uniqueId);
            if (existingTuple.Item2 != null)
            {
                return existingTuple.Item1;
            }
        }

        LightSources.Add((lightSource, uniqueId));
        return lightSource;
    }

    /// <summary>
    /// Skipped entirely when the GUI is disabled. A text whose UniqueId matches one already shown
    /// is dropped, so the first one is kept. Texts with a null id never collide.
    /// </summary>
    public static void PlayFloatingText(VfxFloatingText floatingText)
    {
        if (Globals.DisableGui)
        {
            return;
        }

        if (floatingText.UniqueId != null && FloatingTexts.Exists(ft => ft.UniqueId == floatingText.UniqueId))
        {
            return;
        }

        FloatingTexts.Add(floatingText);
    }

    public static void PlayScreenShake(float strength, float duration)
    {
        CameraShakes.Add(new CameraShake(strength, duration));
    }

    public static void CreateSpring(VfxSpring frameAnimation)
    {
        Springs.Add(frameAnimation);
    }

    public static void EmitParticles(string emitterId, Vector3 position, float duration = -1)
    {
        ParticleEmitters.Add(new VfxParticleEmitter(emitterId, position, duration));
    }

    #region Death

    /// <summary>
    /// Same as the overload below, with no extra animation state machines.
    /// </summary>
    public static void HandleCreatureDeath(EntityWrapper target, DamageResult outOfHealthDamageResult, EntitySpacAnimationStateMachine animationStateMachine = null, DeathHelper.DeathPartsArgs? deathPartsArgs = null, CreatureDeathHandler.Size size = CreatureDeathHandler.Size.Medium, string palettePath = null, int paletteRow = 0, float extraDeathTime = 0)
    {
        CreatureDeathHandlers.Add(new CreatureDeathHandler(target, outOfHealthDamageResult, animationStateMachine, null, deathPartsArgs, size, palettePath, paletteRow, extraDeathTime));
    }

    public static void HandleCreatureDeath(EntityWrapper target, DamageResult outOfHealthDamageResult, EntitySpacAnimationStateMachine animationStateMachine, List<EntitySpacAnimationStateMachine> extraAnimationStateMachines, DeathHelper.DeathPartsArgs? deathPartsArgs = null, CreatureDeathHandler.Size size = CreatureDeathHandler.Size.Medium, string palettePath = null, int paletteRow = 0, float extraDeathTime = 0)
    {
        CreatureDeathHandlers.Add(new CreatureDeathHandler(target, outOfHealthDamageResult, animationStateMachine, extraAnimationStateMachines, deathPartsArgs, size, palettePath, paletteRow, extraDeathTime));
    }

    #endregion

    #region Update & Draw

    /// <summary>
    /// Each list is walked with foreach, so nothing an effect's Update does may add to or remove
    /// from the list being iterated, or the enumeration throws. Finished entries are removed only
    /// after each loop.
    /// </summary>
    public static void Update(GameTime gameTime)
    {
        var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

        foreach (var frameAnimation in Animations)
        {
            frameAnimation.Update(dt);
        }
        Animations.RemoveAll(x => x.Finished);
        
        foreach (var spacAnimation in SpacAnimations)
        {
            spacAnimation.Update(dt);
        }
        SpacAnimations.RemoveAll(x => x.Finished);
        // This runs after the active animations were updated, so an animation promoted here first
        // advances on the next frame. Iterating backwards keeps RemoveAt from skipping elements.
        for (var i = DelayedSpacAnimations.Count - 1; i >= 0; i--)
        {
            var delayedSpacAnimation = DelayedSpacAnimations[i];
            delayedSpacAnimation.Delay -= dt;
            if (delayedSpacAnimation.Delay <= 0)
            {
                SpacAnimations.Add(delayedSpacAnimation);
                DelayedSpacAnimations.RemoveAt(i);
            }
        }
        
        foreach (var flash in Flashes)
        {
            flash.Update(dt);
        }
        Flashes.RemoveAll(x => x.Finished);
        
        foreach (var shockwave in Shockwaves)
        {
            shockwave.Update(dt);
        }
        Shockwaves.RemoveAll(x => x.Finished);
        
        foreach (var lightSource in LightSources)
        {
            lightSource.Item1.Update(dt);
        }
        LightSources.RemoveAll(x => x.Item1.Finished);
        
        foreach (var floatingText in FloatingTexts)
        {
            floatingText.Update(dt);
        }
        FloatingTexts.RemoveAll(x => x.Finished);
        
        foreach (var spring in Springs)
        {
            spring.Update(dt);
        }
        Springs.RemoveAll(x => x.Finished);
        
        foreach (var particleEmitter in ParticleEmitters)
        {
            particleEmitter.Update(dt);
        }
        ParticleEmitters.RemoveAll(x => x.Finished);
        
        foreach (var shakes in CameraShakes)
        {
            shakes.Update(dt);
        }
        CameraShakes.RemoveAll(x => x.Finished);

        foreach (var deathHandler in CreatureDeathHandlers)
        {
            deathHandler.Update(dt);
        }

        CreatureDeathHandlers.RemoveAll(x => x.Finished);
    }

    /// <summary>
    /// Draws only 2D content: non-3D sprites of frame animations, non-3D spac animations, floating
    /// texts and springs. Flashes, shockwaves, lights, particles, shakes and death handlers are not
    /// drawn here.
    /// </summary>
    public static void Draw(SpriteBatch batch)
    {
        foreach (var frameAnimation in Animations)
        {
            var frame = frameAnimation.GetCurrentFrame();

            if (frame.Sprites != null)
            {
                foreach (var sprite in frame.Sprites)
                {
                    if (sprite.Is3D)
                    {
                        continue;
                    }
                    
                    SpriteSheet spriteSheet = frameAnimation.SpriteSheets[sprite.SpriteSheetIndex];

                    // Sprite offsets are added in world space before projection. The sprite angle
                    // is in degrees and is added to the animation angle in radians.
                    Vector2 position = (frameAnimation.Position + sprite.Offset).ToScreenSpace();
                    spriteSheet.DrawCenteredRotation(batch, position, sprite.Frame, frameAnimation.Angle + MathHelper.ToRadians(sprite.Angle), frameAnimation.Scale * sprite.Scale, new Color(1, 1, 1, sprite.Opacity), frameAnimation.SpriteEffects);
                }
            }
        }

        foreach (var spacAnimation in SpacAnimations)
        {
            if (!spacAnimation.Args.Is3D)
            {
                spacAnimation.Draw(batch);
            }
        }

        foreach (var floatingText in FloatingTexts)
        {
            // A black copy, shifted one pixel down and right after dividing by the interface
            // scale, is drawn first as a shadow under the colored text.
            floatingText.Font.DrawHorizontallyCentered(batch, floatingText.Text, floatingText.Position + Vector2.One / Globals.InterfaceScale, Vector2.One, Color.Black);
            floatingText.Font.DrawHorizontallyCentered(batch, floatingText.Text, floatingText.Position, Vector2.One, floatingText.Color.ToColor());
        }

        foreach (var spring in Springs)
        {
            spring.Draw(batch);
        }
    }

    /// <summary>
    /// Forwards to every active death handler and leaves all lists unchanged.
    /// </summary>
    public static void BeforeRender()
    {
        foreach (var deathHandler in CreatureDeathHandlers)
        {
            deathHandler.BeforeRender();
        }
    }

    /// <summary>
    /// Drops every effect without updating it or setting Finished. Instances already returned to
    /// callers, such as a looping animation or a light, are no longer updated or drawn.
    /// </summary>
    public static void RemoveAll()
    {
        Animations.Clear();
        Flashes.Clear();
        Shockwaves.Clear();
        LightSources.Clear();
        FloatingTexts.Clear();
        DelayedSpacAnimations.Clear();
        SpacAnimations.Clear();
        Springs.Clear();
        ParticleEmitters.Clear();
        CameraShakes.Clear();
        CreatureDeathHandlers.Clear();
    }

    #endregion
}
