/*
 * Plays a named animation from a spac set through SimpleSpacAnimationPlayer and places it on an
 * entity, a projectile or a fixed point. Update advances the timer, refreshes Position from the
 * tracked source and decides when the animation ends. Draw resolves position and angle again
 * through GetPositionAngle. SpacRenderingArgs is a struct, so each instance holds its own copy of
 * the rendering settings.
 */
using Calratec.Entities.Animations;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using Shared.Entity;
using Calratec.GameModels;
using Shared.Combat.Projectiles;
using Shared.Entity.Components;

namespace Calratec.Graphics.VFX;

public class VfxSpacAnimation
{
    public readonly SimpleSpacAnimationPlayer SpacPlayer;
    public string UniqueId;
    public readonly SpacRenderingArgs Args;
    public bool Finished;

    /// <summary>
    /// Null means no time limit, because the lifted comparison _timer &gt; null is false.
    /// </summary>
    public float? Duration;
    private float _timer = 0;
    /// <summary>
    /// Seconds left before VfxPlayer moves the animation from its delayed list into the active
    /// list.
    /// </summary>
    public float Delay = 0;
    
    private readonly EntityWrapper _target;
    private readonly int? _projectileId;
    /// <summary>
    /// Cast id captured at creation. Tracking stops once the projectile slot no longer carries this
    /// cast id, so a slot now used by another cast is not followed.
    /// </summary>
    private readonly int _castId;
    public Vector3 Position = Vector3.Zero;
    public bool IsLooping => SpacPlayer.IsLooping;

    private VfxSpacAnimation(string spacId, string animationName, SpacRenderingArgs args, bool looping, float timeScale = 1f)
    {
        Args = args;
        
        SpacPlayer = new SimpleSpacAnimationPlayer(spacId, animationName, looping)
        {
            TimeScale = timeScale
        };
    }

    public VfxSpacAnimation(string spacId, string animationName, int projectileId, SpacRenderingArgs args, bool looping, float timeScale = 1f) : this(spacId, animationName, args, looping, timeScale)
    {
        // If the slot is empty, no projectile id is stored and the animation stays at
        // Vector3.Zero.
        if (GameState.ProjectileSystem.Mask[projectileId] != ProjectileMask.None)
        {
            _projectileId = projectileId;
            _castId = GameState.ProjectileSystem.Cast[projectileId].Spell.CastSpellArgs.CastId;
        }
    }

    public VfxSpacAnimation(string spacId, string animationName, EntityWrapper target, SpacRenderingArgs args, bool looping, float timeScale = 1f) : this(spacId, animationName, args, looping, timeScale)
    {
        _target = target;
    }

    public VfxSpacAnimation(string spacId, string animationName, Vector3 position, SpacRenderingArgs args, bool looping, float timeScale = 1f) : this(spacId, animationName, args, looping, timeScale)
    {
        Position = position;
    }

    /// <summary>
    /// Uses the target first, then a live projectile of the same cast, else the stored Position.
    /// Once the projectile is gone, Position keeps the last value Update wrote, so the effect stays
    /// where the projectile was. The angle is replaced only when AllowAngleOverride is set.
    /// </summary>
    public (Vector3 position, float angle) GetPositionAngle()
    {
        Vector3 position = Position;
        var angle = Args.Angle;
        if (_target != null)
        {
            position = _target.Position;
            if (Args.AllowAngleOverride)
            {
                angle = _target.Direction.DirectionToAngle();
            }
        }
        else if (_projectileId != null && GameState.ProjectileSystem.Mask[_projectileId.Value] != ProjectileMask.None && GameState.ProjectileSystem.Cast[_projectileId.Value].Spell.CastSpellArgs.CastId == _castId)
        {
            var projectilePosition = GameState.ProjectileSystem.Position[_projectileId.Value];
            position = projectilePosition.Vector;
            if (Args.AllowAngleOverride)
            {
                angle = projectilePosition.Angle;
            }
        }

        return (position, angle);
    }

    public void Update(float dt)
    {
        _timer += dt;

        if (_target != null)
        {
            if (_target.Removed)
            {
                Finished = true;
                return;
            }

            Position = _target.Position;
        }
        else if (_projectileId != null && GameState.ProjectileSystem.Mask[_projectileId.Value] != ProjectileMask.None && GameState.ProjectileSystem.Cast[_projectileId.Value].Spell.CastSpellArgs.CastId == _castId)
        {
            var position = GameState.ProjectileSystem.Position[_projectileId.Value];
            // The player's direction follows the projectile angle on every update, regardless of
            // AllowAngleOverride.
            SpacPlayer.CurrentDirection = position.Angle.AngleToIntDirection();
            Position = position.Vector;
        }

        SpacPlayer.Update(dt);

        // Example: a looping animation with Duration 3 ends just after 3 s, while a one-shot ends
        // when the player reports it is done.
        if (_timer > Duration || SpacPlayer.IsDone && !IsLooping)
        {
            Finished = true;
        }
    }

    public void Draw(SpriteBatch batch)
    {
        if (Args.Is3D)
        {
            return;
        }

        var (position, angle) = GetPositionAngle();
        var screenPosition = position.ToScreenSpace();

        // Args.Offset is applied after conversion to screen space, so it shifts the animation in
        // screen units.
        screenPosition += Args.Offset.ToVector2();

        Matrix matrix = Matrix.CreateRotationZ(angle);
        foreach (SpacSprite spacSprite in SpacPlayer.GetCurrentFrame().Sprites)
        {
            var spriteSheet = SpacPlayer.GetSpriteSheet(spacSprite.SpriteSheetIndex);
            // This is an XOR: a sprite flipped in the data is drawn unflipped when Args.Flip is
            // also set.
            bool flip = spacSprite.Flip ^ Args.Flip;
            SpriteEffects spriteEffects = SpriteEffects.None;
            if (flip)
            {
                spriteEffects = SpriteEffects.FlipHorizontally;
            }
            var color = new Vector4(1, 1, 1, spacSprite.Opacity) * Args.TintColor;
            var fullColor = color.ToColor();
            var spriteAngle = angle + spacSprite.Angle;
            var origin = new Vector2(spriteSheet.SpriteWidth / 2f, spriteSheet.SpriteHeight / 2f);
            // Sprite offsets are rotated by the animation angle, scaled, and mirrored on X under
            // Args.Flip, so the layout follows the flip.
            var transformedOffset = Vector2.Transform(spacSprite.Offset, matrix);
            transformedOffset *= Args.Scale;
            if (Args.Flip)
            {
                transformedOffset.X = -transformedOffset.X;
            }
            var scale = Args.Scale * spacSprite.Scale;
            batch.Draw(spriteSheet.Texture, screenPosition + transformedOffset, spriteSheet.GetFrame(spacSprite.Frame), fullColor, spriteAngle, origin, scale, spriteEffects, 0);
        }
    }

    /// <summary>
    /// Removal happens on the next VfxPlayer.Update.
    /// </summary>
    public void SetFinished()
    {
        Finished = true;
    }
}

public struct SpacRenderingArgs
{
    public bool Is3D;

    public float Angle;
    public bool AllowAngleOverride;
    public float Scale;
    public float DepthOffset;
    public Vector3 Offset;
    public Vector4 TintColor;
    public Vector4 FlashColor;

    public bool Horizontal3DPlane;
    public bool HorizontalAndVertical3DPlane;

    public bool Flip;
    [Obsolete("Do we need this? Then we need to rework rendering a bit")]
    public bool EnableDepthWriting;
    [Obsolete("Do we need this? It is a quick one to add but muddies the code :(")]
    public bool EnableShadows;
    public bool DrawOffScreen;
    public bool UseEntityColors;

    /// <summary>
    /// Default is 3D, at full scale and untinted. Callers wanting 2D drawing must clear Is3D,
    /// because Draw skips 3D instances.
    /// </summary>
    public static readonly SpacRenderingArgs Default = new()
    {
        Is3D = true,
        Scale = 1,
        TintColor = Vector4.One,
        DepthOffset = 0,
        Offset = Vector3.Zero,
        Angle = 0,
        AllowAngleOverride = false,
        FlashColor = Vector4.Zero,
        Horizontal3DPlane = false,
        Flip = false,
        DrawOffScreen = false,
        UseEntityColors = true
    };
    
    /// <summary>
    /// This mutates the struct, so calling it on a copy, such as a value read from a property,
    /// leaves the original unchanged. Example: an entity with a Shape component and a bounding box
    /// 24 high gets Offset (0, 12, 0).
    /// </summary>
    public void SetDefaultEntityOffset(EntityWrapper entity)
    {
        if (entity.Mask.HasFlags(Component.Shape) && entity.Shape != null)
        {
            Offset = new Vector3(0f, entity.Shape.BoundingBox.Height / 2f, 0f);
        }
        else
        {
            Offset = Vector3.Zero;
        }
    }
}
