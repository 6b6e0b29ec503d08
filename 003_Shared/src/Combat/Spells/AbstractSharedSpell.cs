using Shared.Combat.Projectiles;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Helpers;

namespace Shared.Combat.Spells;

/// <summary>
/// A shared spell that can be used by both the client and  the server to handle spell logic.
/// </summary>
public abstract class AbstractSharedSpell
{
    public abstract bool CanCast(SpellCastingContext context);
    
    /// <summary>
    /// Casts the spell.
    /// </summary>
    protected abstract void DoCast(ProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs);

    /// <summary>
    /// Casts the spell and returns if it was able to be casted or not.
    /// </summary>
    public bool Cast(ProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        if (!CanCast(context))
            return false;
        
        DoCast(projectileSystem, context, castSpellArgs);
        return true;
    }
}
