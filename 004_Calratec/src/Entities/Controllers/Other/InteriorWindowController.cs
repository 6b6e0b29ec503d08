/*
 * Each frame before rendering, sets the window's light source and tint from the time-based light
 * curve. The light blends from a bright warm colour to a night blue, and the entity tint goes from
 * white towards a dark grey.
 */
using Calratec.Graphics;
using Calratec.GameModels.Systems;
using DorleZa.Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Microsoft.Xna.Framework;
using System;
using Calratec.GameModels;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using Calratec.CalratecUI;
using ObteRa.Helpers;
using ImGuiNET;
using Microsoft.Xna.Framework.Graphics;
namespace Calratec.Entities.Controllers.Other;

public class InteriorWindowController : AbstractController
{
    public int Mode = 0;

    public override void EntityInitialize()
    {
        
    }

    public override void Update(GameTime gameTime)
    {
        
    }
    public override void BeforeRender()
    {
        // Taken by ref so the writes below land in the stored component rather than in a copy.
        ref var lightSource = ref Entity.System.LightSourceComponent[Entity.Eid];
        var curve = AmbienceSystem.GetTimeBasedLightCurve();
        var night = new Vector3(60, 60, 141) / 255f;

        var light = new Vector3(235, 205, 141) / 255f * 3f;
        // At curve 0 the light is the warm colour boosted three times, and at curve 1 it is the
        // night colour.
        lightSource.Color = Vector3.Lerp(light, night, curve);
        var notnight = new Vector3(40, 40, 35) / 255f*0.7f;
        var whiteTint = new Vector3(1f,1f,1f);
        // The tint moves opposite to the light. It is untinted white at curve 0 and dark at curve
        // 1.
        Entity.Color = new Color(Vector3.Lerp(whiteTint, notnight, curve));
        // Attenuation, radius (6 * 9 = 54) and the remaining settings are fixed, and are rewritten
        // every frame.
        lightSource.Attenuation = new Vector3(1, 32*50, 32*200);
        lightSource.Radius = 6*9f;
        lightSource.Type = LightSourceComponentType.Ambient;
        lightSource.DrawShadows = false;
        lightSource.DrawEntityShadows = false;
        lightSource.Hardness = 0.5f;
    }

}
