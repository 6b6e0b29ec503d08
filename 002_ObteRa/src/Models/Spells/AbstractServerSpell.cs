using Shared.Combat.Projectiles;
using Shared.Combat.Spells;
using Shared.Helpers;

namespace ObteRa.Models.Spells;

/// <summary>
/// The server's side of a kind of spell: whether it may be cast in a context, and the casting
/// itself, into the projectiles of the caster's world.
/// </summary>
public abstract class AbstractServerSpell
{
    public abstract CanCastSpellResult CanCast(ServerSpellCastingContext context);

    public abstract void CastWithoutCanCastCheck(ProjectileSystem projectileSystem, ServerSpellCastingContext context, CastSpellArgs castSpellArgs);
}

/// <summary>
/// A spell whose check and casting are given as functions; the casting takes the world's
/// projectiles and the cast's snapshot, or the context alone.
/// </summary>
public sealed class ServerSimpleSpell(Func<ServerSpellCastingContext, CanCastSpellResult> canCast, Action<ProjectileSystem, ServerSpellCastingContext, CastSpellArgs> cast) : AbstractServerSpell
{
    public ServerSimpleSpell(Func<ServerSpellCastingContext, CanCastSpellResult> canCast, Action<ServerSpellCastingContext> cast)
        : this(canCast, (_, context, _) => cast(context))
    {
    }

    public override CanCastSpellResult CanCast(ServerSpellCastingContext context) => canCast(context);

    public override void CastWithoutCanCastCheck(ProjectileSystem projectileSystem, ServerSpellCastingContext context, CastSpellArgs castSpellArgs) => cast(projectileSystem, context, castSpellArgs);
}
