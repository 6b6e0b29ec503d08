/*
 * Client side of an explosion spell. Cast spawns an area projectile from SharedExplosionSpell's
 * settings, with no hit callback. Unless the projectile display id is "no_vfx", it also plays
 * visuals at a point offset from the cast position. The visuals are the animation named by
 * SpacVfx, when one is set, plus an explosion effect built from the args' own VisualExplosionData
 * or from DefaultExplosionData.
 */
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using Microsoft.Xna.Framework;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Combat.Spells;
using Calratec.Graphics.VFX;
using Shared.Helpers;

namespace Calratec.GameModels.Models.Spells.Offensive
{
    public class ExplosionSpell : AbstractSpell
    {
        /// <summary>
        /// Each spell object has one instance, shared by every cast that lacks its own
        /// VisualExplosionData. Cast overwrites its Radius and Strength each time, so those two
        /// values always reflect the latest such cast.
        /// </summary>
        public readonly VisualExplosionData DefaultExplosionData = new()
        {
            UseLightSource = true,
            ParticleAmount = 5,
            LightColor = Vector3.One,
            SpawnDirtParticles = true,
            Speed = 1,
            LeaveCrack = true,
            CrackLifeLength = 10,
            SpawnSparkParticles = true,
            SmokeInShockwave = true,
            MakeSound = false,
            DrawExplosionSprites = true,
            UseDirection = false,
            Screenshake = false
        };

        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            return SharedExplosionSpell.CanCast(context);
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
            var origin = context.CastingEntity;
            var spellTypeArgs = (ExplosionSpellArgs)context.SpellTypeArgs!;

            var (projectileArgs, aoeProjectileArgs) = SharedExplosionSpell.GetProjectileArgs(projectileSystem, context, castSpellArgs, null);

            // The visual position is the context position, else the caster position, else the
            // world origin, plus RelativeCastPosition. For example, (10, 20, 0) plus (0, 0, 5)
            // gives (10, 20, 5). This value is not passed to the projectile factory.
            var pos = (context.Position ?? (origin?.Position ?? Vector3.Zero)) + spellTypeArgs.RelativeCastPosition;

            _ = ClientProjectileFactory.CreateAreaOfEffectProjectile(projectileSystem, origin, projectileArgs, aoeProjectileArgs);

            if (projectileArgs.ProjectileDisplayId != "no_vfx")
            {
                if (!string.IsNullOrWhiteSpace(spellTypeArgs.SpacVfx))
                {
                    VfxPlayer.PlaySpacAnimation(spellTypeArgs.SpacVfx, pos);
                }
                
                if (spellTypeArgs.VisualExplosionData == null)
                {
                    DefaultExplosionData.Radius = spellTypeArgs.Radius;
                    // Strength is 40 percent of the snapshot knockback, so a knockback of 10 gives
                    // 4.
                    DefaultExplosionData.Strength = castSpellArgs.SnapShotData.Knockback * 0.4f;
                    VisualExplosionHelper.DoExplosion(pos, DefaultExplosionData);
                }
                else
                {
                    VisualExplosionHelper.DoExplosion(pos, spellTypeArgs.VisualExplosionData);
                }
            }
        }
    }
}
