/*
 * Tests particle rules through the static ParticleSystem arrays and related helpers. These cover
 * the temperature colour lookup, death parts spawned for every damage visual kind, the falloff of
 * an explosion's push and the fade multipliers. Particles live in shared static arrays indexed by
 * slot, so each test either picks out its own particles or removes them when it is done.
 */
using System.Runtime.CompilerServices;
using Calratec.Combat;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;

namespace Tests.Calratec.World;

public class ParticleRulesTests
{
    [Fact]
    public void TemperatureColourBlendsTheTwoNeighbouringTableEntries()
    {
        // A temperature of 125 falls halfway between table entries 12 and 13, so the expected
        // colour is their blend at 0.5; -50 lies below the table and gets entry 0.
        var expected = Vector3.Lerp(TemperatureCache.TemperatureColors[12], TemperatureCache.TemperatureColors[13], 0.5f);
        Assert.Equal(expected, TemperatureCache.GetColor(125f));
        Assert.Equal(TemperatureCache.TemperatureColors[0], TemperatureCache.GetColor(-50f));
        // A floating ember flickers up to 1550, past the table's end: its last entry.
        Assert.Equal(TemperatureCache.TemperatureColors[^1], TemperatureCache.GetColor(1550f));
    }

    [Fact]
    public void ACreaturesDeathSpawnsItsPartsForEachKindOfHit()
    {
        var satyr = new EntitySystem(1).NewEntityWrapper()!;
        foreach (var kind in Enum.GetValues<DamageVfxType>())
        {
            // A satyr's parts, as its controller's death passes them (a sheet of four frames; its
            // texture needs a graphics device).
            var sheet = (SpriteSheet)RuntimeHelpers.GetUninitializedObject(typeof(SpriteSheet));
            (sheet.ColumnCount, sheet.RowCount, sheet.SpriteHeight) = (4, 1, 16);
            // With MinFrames at 1, each kind of hit must spawn at least one part, and a sheet of 4
            // × 1 frames allows at most four.
            var args = new DeathHelper.DeathPartsArgs { PartsSpriteSheet = sheet, MinFrames = 1 };
            var hit = new HitInfo { Damage = new DamageTypesArray(), Resisted = new DamageTypesArray() };
            var vfx = new DamageVfx { Type = kind };

            DeathHelper.SpawnDeathParts(args, satyr, new DamageResult { DamageVfx = vfx, HitInfo = hit, DamageInfo = new DamageInfo(vfx, DamageSourceType.Impact, satyr, hit, null!, null, null, AttackType.None) }, null, 0);

            // Counts live slots, whose mask is not None, that draw this iteration's sheet; each
            // iteration makes a new sheet object, so parts left from earlier kinds are not
            // counted.
            int parts = Enumerable.Range(0, ParticleSystem.MaxParticleCount).Count(i => ParticleSystem.Mask[i] != ParticleMasks.None && ParticleSystem.Drawable[i].Sprite == args.PartsSpriteSheet);
            Assert.InRange(parts, 1, 4);
        }
    }

    [Fact]
    public void AnExplosionPushesAParticleNearItsEdgeLessThanOneNearItsCentre()
    {
        // Far from where other tests leave particles; both drift upward, so neither gets the resting kick.
        var centre = new Vector3(-90000, -90000, 0);
        // Both particles start with zero X velocity, so after the explosion their X velocity is
        // entirely the push.
        int near = ParticleSystem.NewParticle();
        ParticleSystem.Mask[near] = ParticleMasks.Velocity;
        ParticleSystem.Position[near].Vector = centre + new Vector3(1, 0, 0);
        ParticleSystem.Velocity[near].Vector = Vector3.UnitZ;
        int far = ParticleSystem.NewParticle();
        ParticleSystem.Mask[far] = ParticleMasks.Velocity;
        ParticleSystem.Position[far].Vector = centre + new Vector3(9, 0, 0);
        ParticleSystem.Velocity[far].Vector = Vector3.UnitZ;

        // Radius 10 and strength 100: the expected values fit 100 × (1 − (d/10)²), giving 0.99 →
        // 99 at distance 1 and 0.19 → 19 at distance 9.
        ParticleSystem.ApplyExplosion(centre, 10, 100);

        Assert.Equal(99f, ParticleSystem.Velocity[near].Vector.X, 3);
        Assert.Equal(19f, ParticleSystem.Velocity[far].Vector.X, 3);
        // The slots are freed so that these particles do not linger in the shared arrays for other
        // tests.
        ParticleSystem.RemoveParticle(near);
        ParticleSystem.RemoveParticle(far);
    }

    [Fact]
    public void FadesFollowTheirTypeOverALife()
    {
        // Ten seconds of life, two-second fades.
        Assert.Equal(1f, Fade.GetTransparencyMultiplier(5f, 10f, Fade.FadeType.FadeOut, 2f));
        // At time 9 there is 1 second left of the 2-second fade-out, so the multiplier is 0.5.
        Assert.Equal(0.5f, Fade.GetTransparencyMultiplier(9f, 10f, Fade.FadeType.FadeOut, 2f));
        // At time 1 the particle is halfway through its 2-second fade-in, so the multiplier is
        // 0.5.
        Assert.Equal(0.5f, Fade.GetTransparencyMultiplier(1f, 10f, Fade.FadeType.FadeInAndOut, 2f));
        // FadeOverTime spreads the fade over the whole life: (10 − 7.5) / 10 = 0.25.
        Assert.Equal(0.25f, Fade.GetTransparencyMultiplier(7.5f, 10f, Fade.FadeType.FadeOverTime, 2f));
        // At time 12 the particle is past its 10-second life, so the result is 0.
        Assert.Equal(0f, Fade.GetTransparencyMultiplier(12f, 10f, Fade.FadeType.FadeOut, 2f));
    }
}
