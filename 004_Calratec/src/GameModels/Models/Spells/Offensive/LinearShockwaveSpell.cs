/*
 * Client side of a shockwave that travels as one projectile. Shared code supplies validation and
 * the projectile arguments, with a null hit callback and OnUpdate as the per-frame callback.
 * OnUpdate fires a tick each time the projectile's lifetime crosses a multiple of
 * TimeBetweenTicks. Each tick either removes the projectile when it is too high above the ground
 * or plays the impact effects at its position. These effects are explosion particles, dirt, a 3D
 * sound, a distortion shockwave, an animation and a fading ground crack.
 */
using Shared.Combat.Projectiles;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using Shared.Helpers;
using DorleZa.Shared.Graphics;
using Calratec.Graphics.VFX;
using Position = Calratec.Graphics.Position;
using General = Calratec.Graphics.General;
using Drawable = Calratec.Graphics.Drawable;
using Fade = Calratec.Graphics.Fade;

namespace Calratec.GameModels.Models.Spells.Offensive;

public class LinearShockwaveSpell : AbstractSpell
{
    public override CanCastSpellResult CanCast(SpellCastingContext context)
    {
        return SharedLinearShockwaveSpell.CanCast(context);
    }

    protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        var entity = context.CastingEntity;

        var spell = context.Spell;
        var spellArgs = spell.AttackSpellArgs;

        var args =
            SharedLinearShockwaveSpell.GetProjectileArgs(projectileSystem, context, castSpellArgs,null, OnUpdate);
        var projectileArgs = args.Item1;
        var projectileParams = args.Item2;

        ClientProjectileFactory.CreateSingleProjectile(projectileSystem, entity, projectileArgs, projectileParams, 0);
    }

    private static void OnUpdate(float dt, CastSpell spell, int projectileId)
    {
        if (spell.Context.SpellTypeArgs is not LinearShockwaveSpellArgs args) return;

        // A tick fires on the frame whose step crosses a multiple of TimeBetweenTicks. With ticks
        // every 0.5 and dt 0.1, a TimeLived of 0.45 gives 0.55 % 0.5 = 0.05 < 0.1, so it fires. A
        // TimeLived of 0.3 gives 0.4, which is not below 0.1. If dt is at least TimeBetweenTicks,
        // every frame ticks.
        if ((spell.System.General[projectileId].TimeLived + dt) % (args.TimeBetweenTicks) < dt)
        {
            var position = spell.System.Position[projectileId].Vector;
            var height = Calratec.World.WorldHandler.HeightAtPoint(position.ToVector2(), position.Z);
            // A projectile more than 8 units above the terrain height at its point is removed, and
            // that tick plays no effects.
            if (position.Z - height > 8)
            {
                spell.System.RemoveProjectile(projectileId);
                return;
            }

            Calratec.Graphics.ParticleSystem.ApplyExplosion(position, 16, 24);

            // Dirt uses the directional variant along the cast direction when one is set;
            // otherwise the non-directional variant is used.
            if (spell.Context.Direction.HasValue)
            {
                Calratec.Combat.VisualExplosionHelper.ExplodeDirtDirectional(spell.Context.Direction.Value.DirectionToVector3(), position, 5);
            }
            else
            {
                Calratec.Combat.VisualExplosionHelper.ExplodeDirt(position, 5);
            }

            SoundPlayer.Play3DEventOneShot("event:/spells/shockwave", position);

            VfxPlayer.PlayShockwave(new VfxShockwave
            {
                Position = position,
                MaxRadius = 32,
                MaxStrength = 10,
                Duration = 0.5f,
                Explosion = true,
                SmokeyDistortion = false
            });
            
            VfxPlayer.PlaySpacAnimation("shockwave", "shockwave", position,new SpacRenderingArgs{Scale = 1,Is3D = false,Horizontal3DPlane = false,TintColor = Vector4.One,AllowAngleOverride = false,Angle = 0}, 1f);
            
            {
    // The ground crack decal sits at terrain height, not at the projectile's Z. It takes a random
    // frame from 0 to 7 of the sheet, has a MaxLifeLength of 10 and fades out over 0.5.
    var particle = Calratec.Graphics.ParticleSystem.NewParticle();
    Calratec.Graphics.ParticleSystem.Mask[particle] = ParticleMasks.Drawable
                                                      | ParticleMasks.Fade;
    Calratec.Graphics.ParticleSystem.Position[particle] = new Position
    {
        Vector = position with {Z=height}
    };
    Calratec.Graphics.ParticleSystem.General[particle] = new General
    {
        TimeScale = 1f,
        MaxLifeLength = 10f
    };
    Calratec.Graphics.ParticleSystem.Drawable[particle] = new Drawable
    {
        Color = Vector4.One,
        SortOffset = 0,
        Sprite = Content.SpriteSheet("media/combat/ground_cracks", 16, 16),
        Frame = Globals.ParticleRandom.Next(8),
        Offset=new Vector3(0, 0.05f, 0),
        Vertical=false
    };
    Calratec.Graphics.ParticleSystem.Fade[particle] = new Fade
    {
        FadeTime = 0.5f,
        Type = Fade.FadeType.FadeOut
    };
}
        }
    }
}
