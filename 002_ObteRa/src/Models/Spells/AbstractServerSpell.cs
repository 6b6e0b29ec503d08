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
/// A spell whose check and casting are given as functions.
/// </summary>
public sealed class ServerSimpleSpell(Func<ServerSpellCastingContext, CanCastSpellResult> canCast, Action<ServerSpellCastingContext> cast) : AbstractServerSpell
{
    public override CanCastSpellResult CanCast(ServerSpellCastingContext context) => canCast(context);

    public override void CastWithoutCanCastCheck(ProjectileSystem projectileSystem, ServerSpellCastingContext context, CastSpellArgs castSpellArgs) => cast(context);
}
