using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy;

/// <summary>
/// Something that breaks into pieces (a pot, a crate): when it is destroyed its shards burst out,
/// pushed the way the blow came, and it smashes with a sound. The debris sheets are shared with
/// the other breakable things.
/// </summary>
public class BreakableController : AbstractController
{
    public static readonly SpriteSheet LeafSheet = Content.SpriteSheet("media/particles/debris/fern_leaves", 16, 16);
    public static readonly SpriteSheet DebrisSpriteSheet1 = Content.SpriteSheet("media/particles/debris/pot_parts", 16, 16);
    public static readonly SpriteSheet DebrisSpriteSheet2 = Content.SpriteSheet("media/particles/debris/dirt_particles", 16, 16);
    public static readonly SpriteSheet PotParticleSheet2 = Content.SpriteSheet("media/particles/debris/exploded_fire_pot", 16, 16);

    private const int ShardCount = 12;

    public override void EntityInitialize()
    {
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        var random = Globals.ParticleRandom;
        var violence = info.DamageResult.GetViolenceVector(Entity.MaxHealth);
        for (var i = 0; i < ShardCount; i++)
        {
            var drawable = new Drawable
            {
                Sprite = DebrisSpriteSheet1,
                Frame = random.Next(0, Math.Max(1, DebrisSpriteSheet1.ColumnCount)),
                Offset = new Vector3(0, 0.5f, 4),
                Color = Vector4.One,
            };
            var velocity = ParticleHelper.GetRandomDirectionVelocity(random.NextFloat(30f, 40f), 20, 140) * 0.5f
                           + violence.Direction * violence.ViolencePercentage * random.NextFloat(60, 100);
            ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + Entity.Velocity * Entity.Fdt + random.NextVector3(), velocity, ref drawable);
        }

        Entity.EmitSoundOneShot("event:/hits/destruction/pot_smash");
        return OnKilledBehaviour.PlayedCustomSound;
    }
}
