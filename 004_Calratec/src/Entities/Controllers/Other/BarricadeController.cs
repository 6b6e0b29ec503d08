/*
 * Gives a destructible barricade its look and death effects. It blocks movement as a wall and
 * shows a damage frame picked from its remaining health. Each hit makes a dust puff, and on death
 * it scatters six debris sprites matched to the last damage frame and plays a break sound.
 */
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other;

public class BarricadeController : FurnitureController
{
    private static readonly SpriteSheet DustSpriteSheet = Content.SpriteSheet("media/particles/dust1");
    private static readonly FrameAnimation DustAnimation = new([0,1,2,3,4,5,6,7], 0.07f);
    
    private static readonly SpriteSheet PartsSheet = Content.SpriteSheet("media/particles/barricade", 16, 16);
    private static readonly SpriteSheet DestructionSheet = Content.SpriteSheet("media/sprites/objects/barricade");
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        
        Entity.SpriteSheet = DestructionSheet;
        Entity.Frame = 0;
        Entity.MaskRef.SetFlag(Shared.Entity.Components.Component.Wall);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        
        // Full health gives frame 0 and zero health gives frame 3; in between, the lost share of
        // health is scaled by three and truncated.
        Entity.Frame = (int)((1 - (Entity.Health / Entity.MaxHealth)) * 3);
    }
    
    public override void OnDamaged(DamageResult damageResult)
    {
        base.OnDamaged(damageResult);
        
        // The dust lifetime equals the animation length, eight frames at 0.07 each or 0.56, so the
        // particle ends on its last frame.
        ParticleSystem.NewFrameAnimationParticle(Entity.Position, DustAnimation, DustSpriteSheet, Entity.Color, 0, DustAnimation.Frames.Length * DustAnimation.FrameDuration);
    }
    
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        ParticleSystem.NewFrameAnimationParticle(Entity.Position, DustAnimation, DustSpriteSheet, Entity.Color, 0, DustAnimation.Frames.Length * DustAnimation.FrameDuration);
        
        for(int i = 0; i < 6; i++)
        {
            float velocityMagnitude = RandomHelper.NextFloat(Globals.ParticleRandom, 10, 75);
            Vector3 velocity = ParticleHelper.GetRandomDirectionVelocity(velocityMagnitude);
            // The debris frame is i + Entity.Frame * 6, so each damage frame owns a run of six
            // pieces on the parts sheet; damage frame 2 uses pieces 12 to 17.
            Drawable drawable = new Drawable
            {
                Color = Vector4.One,
                SortOffset = 0,
                Sprite = PartsSheet,
                Frame = i + Entity.Frame * 6,
                Offset = new Vector3(0, 1, 0),
                Vertical = false
            };
            
            // Pieces spawn one frame's motion ahead of the barricade and one unit up, so they
            // start clear of the ground.
            ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + Entity.Velocity * Entity.Fdt + Vector3.UnitZ, velocity , ref drawable);
        }
        
        Entity.EmitSoundOneShot("event:/hits/destruction/barricade_break");
        
        return new OnKilledBehaviour();
    }
}
