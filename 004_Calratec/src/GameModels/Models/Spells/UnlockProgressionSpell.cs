/*
 * Client side of a spell that unlocks a progression reward. The tooltip shows the reward's own
 * text, and the cast check refuses rewards already in GameState.UnlockedRewards. Cast has no
 * client effect.
 */
using Calratec.Combat;
using System.Text;
using ObteRa.Database;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Combat.Spells;
using Shared.Helpers;

namespace Calratec.GameModels.Models.Spells
{
    public class UnlockProgressionSpell : AbstractSpell
    {
        public override void GetToolTipText(StringBuilder sb, object? spellArgs)
        {
            if (spellArgs is not UnlockProgressionSpellArgs args)
            {
                return;
            }

            // The reward is looked up by the args' RewardId, and its tooltip text is appended
            // without a trailing newline.
            var reward = RewardDataBase.GetRewardOrMissing(args.RewardId);
            sb.Append(reward.GetTooltipText());
        }

        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            if (context.SpellTypeArgs is not UnlockProgressionSpellArgs args)
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            // An already unlocked reward gives Error, while args of the wrong type give
            // NotCastRequirementsMet.
            if (GameState.UnlockedRewards.Contains(args.RewardId))
            {
                return CanCastSpellResult.Error;
            }

            return CanCastSpellResult.Success;
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
        }
    }
}
