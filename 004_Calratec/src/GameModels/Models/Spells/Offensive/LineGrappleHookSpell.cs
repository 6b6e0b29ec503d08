/*
 * Client side of a grapple-hook line spell. Shared code validates the cast and builds the
 * projectile arguments, which are spawned as a single projectile with index 0. A spring visual is
 * then linked between the caster and that projectile.
 */
using Shared.Combat.Projectiles;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Calratec.Graphics;
using Shared.Helpers;
using Calratec.World;
using Microsoft.Xna.Framework;
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using Calratec.Graphics.VFX;

namespace Calratec.GameModels.Models.Spells.Offensive;

public class LineGrappleHookSpell : AbstractSpell
{
    public override CanCastSpellResult CanCast(SpellCastingContext context)
    {
        return SharedLineGrappleHookSpell.CanCast(context);
    }

    protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        var entity = context.CastingEntity;
        var args = (LineGrappleHookSpellArgs)context.SpellTypeArgs;


        var projectileArgs = SharedLineGrappleHookSpell.GetProjectileArgs(projectileSystem, context, castSpellArgs);
        var baseArgs = projectileArgs.Item1;
        var lineArgs = projectileArgs.Item2;

        var projectiltId = ClientProjectileFactory.CreateSingleProjectile(projectileSystem, entity, baseArgs, lineArgs, 0);
        // RetractingTime is half the spell's duration; for example, a duration of 2 gives 1.
        VfxPlayer.CreateSpring(new VfxSpring(entity, projectiltId)
        {
            RetractingTime = context.Spell.SpellDuration / 2
        });
    }
}
