/*
 * Draws a large owl shadow that travels with a weather instance. Initialize sets the instance size
 * to 500 by 500. BeforeRender builds a shadow-only sprite from the model's timer, position and
 * velocity and queues it in DeferredRenderer. The shadow sways sideways, turns toward its next
 * position, and scales up at the start of its life and down near its end.
 */
using Calratec.GameModels.Models.Weather;
using Shared.Models.Weather;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using System;
using Calratec.Ambience;

namespace Calratec.Ambience.WeatherAmbienceHandlers;

public class OwlShadowWeatherController : IWeatherAmbienceController
{
    private static readonly SpriteSheet OwlShadowSprite =
        DorleZa.Shared.Content.SpriteSheet("media/sprites/boss/minerva/owlshadow", 192, 304);

    public void Initialize(ClientWeatherInstanceModel instance)
    {
        instance.Model.Size = new Vector2(500);
    }

    public void Update(ClientWeatherInstanceModel instance, float dt)
    {
    }

    public void BeforeRender(ClientWeatherInstanceModel instance)
    {
        WeatherInstanceModel model = instance.Model;
        float alpha = 1;
        // The scale ramps up over the first 6 timer units and back down over the last 10, eased by
        // QuadOut. At Timer 3 the raw value is 0.5.
        if (model.Timer < 6)
        {
            alpha = model.Timer / 6;
            alpha = alpha.QuadOut();
        }
        else if (model.LifeLength - model.Timer < 10)
        {
            alpha = (model.LifeLength - model.Timer) / 10;
            alpha = alpha.QuadOut();
        }
        float elapsedSeconds = (float)Globals.GameTime.ElapsedGameTime.TotalSeconds;
        const float frequency = 0.14f;
        const float maxOffset = 48;
        float x = EffectHelper.FlickerHelper(model.Timer, frequency, 1, 0);
        // Samples the sway one frame ahead to get the next offset point, which is used to find
        // where the shadow is heading.
        float x2 = EffectHelper.FlickerHelper(model.Timer + elapsedSeconds, frequency, 1, 0);
        Vector2 normalVelocity = model.Velocity.NormalizeReturnSafe();
        Vector2 normalSide = normalVelocity.ToNormalDirection();
        Vector3 position = model.Position.ToVector3Xy();
        position += (x * normalSide * maxOffset).ToVector3Xy();
        Vector2 targetNormal = (model.Position + model.Velocity * elapsedSeconds + x2 * normalSide * maxOffset -
                                position.ToVector2())
            .NormalizeReturnSafe();
        // Adds 0.9 of the heading toward that next point to the travel direction, which tilts the
        // shadow into each swing.
        Vector2 projectedPosition = normalVelocity + targetNormal * 0.9f;
        float angle = projectedPosition.ToAngle();

        // Places the shadow 140 along Y and -140 along Z from the swayed position.
        position += new Vector3(0, 140, -140);
        angle += MathF.PI;
        // cos(1.2x) is 1 at zero sway and shortens the sprite's Y length as the sway moves away
        // from zero.
        float sinX = MathF.Cos(x * 1.2f);
        float scaleDownY = alpha;
        // Shifting by -0.5 on Y before scaling and rotating puts the rotation pivot at the middle
        // of Y. Alpha scales all three axes, so fading grows and shrinks the shadow while its
        // colour alpha stays at 0.5.
        Matrix spriteMatrix = Matrix.CreateTranslation(0, -0.5f, 0) *
                              Matrix.CreateScale(OwlShadowSprite.SpriteWidth * scaleDownY,
                                  OwlShadowSprite.SpriteHeight * sinX * scaleDownY,
                                  OwlShadowSprite.SpriteHeight * scaleDownY) *
                              Matrix.CreateRotationZ(angle);
        spriteMatrix.Translation += position;

        // The matrix goes through DeferredRenderer.HorizontalToVertical before the sprite is
        // built.
        DeferredRenderer.HorizontalToVertical(ref spriteMatrix);

        // Queued as a black sprite at 0.5 alpha with OnlyShadows set, Mesh null, and HasMatrix set
        // so the built matrix is used.
        ImmediateSprite sprite = new()
        {
            Texture = OwlShadowSprite.Texture,
            Frame = OwlShadowSprite.GetFrame(0),
            Color = new Vector4(0, 0, 0, 0.5f),
            Mesh = null,
            Position = position,
            Matrix = spriteMatrix,
            HasMatrix = true,
            OnlyShadows = true
        };
        DeferredRenderer.AddImmediateSprite(sprite);
    }
}
