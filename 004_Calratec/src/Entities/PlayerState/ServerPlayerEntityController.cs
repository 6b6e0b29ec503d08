using Shared.Combat;
using Shared.Entity;

namespace ObteRa.Entities.Controllers;

/// <summary>
/// The damage rules that a player's entity follows wherever its damage is worked out: on the
/// server and, ahead of it, on the player's own client.
/// </summary>
public static class ServerPlayerEntityController
{
    /// <summary>
    /// An attack that hurts a player knocks what it carries out of its hands (the lifting state
    /// counts on the attacker's side having dropped it).
    /// </summary>
    public static void OnDamaged_Shared(EntityWrapper entity, DamageResult damageResult)
    {
        if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.Attack || damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        SharedEntitySystemController.Detach(entity);
    }
}
