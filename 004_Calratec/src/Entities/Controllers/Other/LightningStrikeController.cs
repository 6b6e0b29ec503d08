/*
 * Two-phase lightning strike driven by server state. In state 0 it shows a warning: a light whose
 * radius eases over the first 0.7 seconds, and a four-frame target sprite. Entering state 1 starts
 * the strike at the entity position and removes the IgnoreProjectiles flag. From then on the
 * strike is updated, drawn and registered with WeatherSystem. Timer advances in every state.
 */
using Calratec.GameModels.Systems.Weather;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using DorleZa.Shared;
using Calratec.GameModels;
using Calratec.GameModels.Systems;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using EntityComponents = Shared.Entity.Components.Component;

namespace Calratec.Entities.Controllers.Other;

public class LightningStrikeController : AbstractController
{
    public static readonly SpriteSheet PreThunderSheet = Content.SpriteSheet("media/particles/vfx/thunder-target", 48, 128);
    public LightningStrike Strike;

    public override void EntityInitialize()
    {
        Strike = new LightningStrike();
    }

    public override void Update(GameTime gameTime)
    {
        Timer += Entity.Fdt;

        if (State == 1)
        {
            Strike.Update(Entity.Fdt);
        }
    }

    public override void BeforeRender()
    {
        ref var light = ref Entity.System.LightSourceComponent[Entity.Eid];

        // Attenuation X runs from 3 to 5 as the light curve goes from 0 to 1.
        light.Attenuation.X = 3f + 2f * AmbienceSystem.GetTimeBasedLightCurve();

        if (State == 0)
        {
            // The radius is 2 plus 8 times an eased function of Timer over its first 0.7 seconds.
            light.Radius = CandideMathHelper.From1To0Between(Timer, 0, 0.7f).BounceIn() * 8f + 2f;
            // Each frame lasts 0.1 seconds. For example, Timer 0.25 gives frame 2, and from 0.4
            // seconds onward the marker is no longer drawn.
            var frame = (int) (Timer / 0.1f);
            if (frame > 3) return;
            Calratec.Graphics.DeferredRenderer.AddImmediateSprite(
                new ImmediateSprite
                {
                    Color = new Vector4(1f, 1f, 1f, 0.1f),
                    Frame = PreThunderSheet.GetFrame(frame),
                    Position = Entity.Position,
                    MeshOffset = new Vector3(0, 0, 8),
                    Texture = PreThunderSheet.Texture,
                    NoShadows = true,
                    MetalMap = PreThunderSheet.MetalMap
                });
        }
        else if (State == 1)
        {
            Strike.DrawInWorld();
            // The strike is added to the list on every render while in state 1.
            WeatherSystem.LightningStrikeList.Add(Strike);
        }
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        // The base call runs first, so State already holds the new value when the strike starts.
        if (state == 1)
        {
            Entity.RemoveFlag(EntityComponents.IgnoreProjectiles);
            Strike.Strike(Entity.Position);
        }
    }
}
