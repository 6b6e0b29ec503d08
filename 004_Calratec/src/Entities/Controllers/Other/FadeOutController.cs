/*
 * Draws the entity's sprite with an alpha that drops as the local player nears a fade centre.
 * EntityInitialize turns off the normal draw and sets the fade radius and centre, either from the
 * sprite size or from parameters. BeforeRender then submits an immediate sprite each frame with
 * the entity's frame, mesh, maps and position.
 */
using Calratec.Graphics;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(Vector2), "fade_center")]
[ControllerParameter("fade_distance", 24f)]
[ControllerParameter("auto_config", true)]
public class FadeOutController : AbstractController
{
    public Vector2 FadeCenter;
    public float FadeDistance;

    public override void EntityInitialize()
    {
        // Hidden so that the only drawing is the faded copy submitted in BeforeRender.
        Entity.Visible = false;

        if (Parameters.GetBool("auto_config"))
        {
            // Auto mode: the radius is half the sprite width, and the centre is offset by 30% of
            // the sprite height along negative screen Y.
            FadeDistance = Entity.SpriteSheet.SpriteWidth / 2f;
            FadeCenter = new Vector2(0, Entity.SpriteSheet.SpriteHeight * -0.30f);
        }
        else
        {
            FadeDistance = Parameters.GetFloat("fade_distance", 24f);
            FadeCenter = Parameters.GetVector2("fade_center");
        }
    }

    public override void Update(GameTime gameTime)
    {
    }

    public override void BeforeRender()
    {
        var player = Globals.Game.Player;
        if (player.Removed)
        {
            return;
        }

        //Find distance of player from entity
        var distance = MathHelper.Clamp(Vector2.Distance(player.Position.ToScreenSpace(), Entity.Position.ToScreenSpace() + FadeCenter) / FadeDistance - .5f, .2f, 1f);
        // The screen distance above is divided by FadeDistance, reduced by 0.5 and clamped to
        // 0.2..1. With FadeDistance 24, a distance of 16.8 or less gives 0.2 and 36 or more gives
        // full opacity.
        var fadeOffset = new Vector4(1, 1, 1, distance);
        
        var args = new ImmediateSprite()
        {
            Color = fadeOffset,
            Frame = Entity.SpriteSheet.GetFrame(Entity.Frame),
            Mesh = new EntityMesh(Entity.EntityMesh),
            Position = Entity.Position + Entity.MeshOffset.ToXzy(),
            Texture = Entity.SpriteSheet.Texture,
            NormalMap = Entity.SpriteSheet.NormalMap,
            MetalMap = Entity.SpriteSheet.MetalMap,
            UsePositionBasedUv = Entity.UsePositionBasedUvs
            
        };
        DeferredRenderer.AddImmediateSprite(args);
    }
}
