/*
 * Client side of a multi-projectile spell. Shared code fills a list with one argument pair per
 * projectile, and each pair is spawned as a single projectile. Hits defer to
 * SingleProjectileAttackSpell to leave a stuck projectile when the args configure one.
 */
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using System.Collections.Generic;
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using Shared.Helpers;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;

namespace Calratec.GameModels.Models.Spells.Offensive;

public class MultipleProjectileAttackSpell : AbstractSpell
{
    /// <summary>
    /// Instance-level list that the shared CreateProjectiles fills at the start of each Cast and
    /// that Cast then iterates.
    /// </summary>
    private readonly List<(ProjectileFactory.BaseProjectileArgs, ProjectileFactory.SingleProjectileArgs)> _reUseList = new();

    public override CanCastSpellResult CanCast(SpellCastingContext context)
    {
        return SharedMultipleProjectileAttackSpell.CanCast(context);
    }

    protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        SharedMultipleProjectileAttackSpell.CreateProjectiles(projectileSystem, context, castSpellArgs, _reUseList, OnHit);
        // The index passed to the factory starts at 1 because i is incremented before use. Three
        // projectiles get 1, 2 and 3, while the single-projectile spells pass 0.
        short i = 0;
        foreach (var (baseArgs, singleArgs) in _reUseList)
        {
            i++;

            ClientProjectileFactory.CreateSingleProjectile(projectileSystem, context.CastingEntity, baseArgs, singleArgs, i);
        }
    }


    private static void OnHit(ProjectileHitData data, CastSpell spell)
    {
        LeaveStuckProjectile(data, spell);
    }

    private static void LeaveStuckProjectile(ProjectileHitData data, CastSpell spell)
    {
        // Returns unless the args are MultipleProjectileSpellArgs with a non-null
        // PersistentProjectileTerrainHit.
        if (spell.Context.SpellTypeArgs is not MultipleProjectileSpellArgs { PersistentProjectileTerrainHit: { } persistentProjectileArgs })
        {
            return;
        }

        SingleProjectileAttackSpell.LeaveStuckProjectile(data, spell, persistentProjectileArgs);
    }
}
