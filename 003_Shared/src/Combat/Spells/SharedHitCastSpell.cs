/*
 * Decides whether a hit-cast aura fires for one damage event. It checks the skill requirement, the
 * crit-only flag, the internal cooldown and a random roll, in that order, and restarts the
 * cooldown on the aura state only when every check passes.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Skill;
using Shared.Models.Spells;

namespace Shared.Combat.Spells;

public class SharedHitCastSpell
{
    public static bool CheckCanProcAndSetCooldown(DamageInfo damageInfo, HitCastSpellAuraState state,
        HitCastSpellAuraArgs args, Random random)
    {
        var requirement = args.HitCastRequirement;

        switch (requirement)
        {
            case HitCastRequirements.None:
                break;
            case HitCastRequirements.DamageSourceIsSword:
                if (damageInfo.AssociatedSkillId != "skill:swords")
                    return false;

                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (args.OnlyCrits && damageInfo.HitInfo.Critical == false)
            return false;

        if (state.CooldownTimer > 0)
            return false;

        // NextSingle yields values in [0,1), so Chance 0.25 passes about a quarter of the time and
        // 0 never passes; the roll is drawn only once the earlier checks pass.
        if (random.NextSingle() >= args.Chance)
            return false;

        state.CooldownTimer = args.InternalCooldown;

        return true;
    }
}
