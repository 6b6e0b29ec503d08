/*
 * Draws a large owl shadow for a cinematic. Until SamuelsCinematicHelper.StartOwlMovement is set,
 * the shadow is parked 480 units behind the local player along the direction from the shadow
 * toward this entity. Once the switch is set, the shadow moves 2 units per frame along that
 * direction. BeforeRender rebuilds a shadow-only sprite each frame from the stored position and
 * angle.
 */
using Calratec.GameModels;
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class CinematicOwlShadowController : AbstractController
{
    private static readonly SpriteSheet owlShadowSprite = Content.SpriteSheet("media/sprites/boss/minerva/owlshadow", 192, 304);
    private ImmediateSprite OwlShadow;
    private float _directionToEgg;
    private Vector3 _startPos;

    public override void EntityInitialize()
    {
        OwlShadow.Position = CalculateStartPos();
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        float speed = 2f;
        
        if (DebugTools.SamuelsCinematicHelper.StartOwlMovement)
        {
            OwlShadow.Angle = _directionToEgg;
            OwlShadow.Position += VectorExtension.DirectionToVector3(_directionToEgg) * speed;
        }
        else
        {
            OwlShadow.Angle = _directionToEgg;
            OwlShadow.Position = CalculateStartPos();
        }
    }

    public Vector3 CalculateStartPos()
    {
        // The direction is measured from the shadow's current position, so each call depends on
        // where the previous call placed it.
        _directionToEgg = (Entity.Position2 - OwlShadow.Position.ToVector2()).ToFloatDirection();
        float distanceToPlayer = 480;
        if (GameState.LocalPlayer.Character.Entity == null)
        {
            // Without a local player entity the shadow goes to the origin, though the direction
            // has already been updated.
            return Vector3.Zero;
        }

        Vector3 playerPosition = GameState.LocalPlayer.Character.Entity.Position;
        _startPos = playerPosition - VectorExtension.DirectionToVector3(_directionToEgg) * distanceToPlayer;
        // The height is fixed at -140 regardless of the player's height.
        _startPos.Z = -140; 
        return _startPos;
    }
    public override void BeforeRender()
    {        
        var pos = OwlShadow.Position;
        var angle = OwlShadow.Angle.DirectionToAngle();

        // Scales by the sprite's pixel size, rotates half a turn past the facing angle, moves to
        // the shadow position and converts the result for the renderer.
        var matrix = Matrix.CreateScale(owlShadowSprite.SpriteWidth, owlShadowSprite.SpriteHeight, owlShadowSprite.SpriteHeight);
        var m2 = Matrix.CreateRotationZ(angle + MathHelper.Pi);
        Matrix.Multiply(ref matrix, ref m2, out matrix);
        matrix.Translation = OwlShadow.Position;
        DeferredRenderer.HorizontalToVertical(ref matrix);
        // A new sprite replaces the old one each frame, with only Position copied over explicitly;
        // Update assigns Angle again every frame.
        OwlShadow = new ImmediateSprite()
        {
            Texture = owlShadowSprite.Texture,
            Frame = owlShadowSprite.GetFrame(0),
            Color = new Vector4(0, 0, 0, 0.5f),
            Position = pos,
            Matrix = matrix,
            HasMatrix = true,
            OnlyShadows = true
        };
        DeferredRenderer.AddImmediateSprite(OwlShadow);
    }
}
