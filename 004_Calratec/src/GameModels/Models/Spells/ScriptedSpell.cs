/*
 * Client checks and tooltips for spells that run a named script. Three player scripts are
 * recognized by exact string. Each of them requires the target to be the local player's own
 * character before its script-specific shared check runs. Any other script name falls back to
 * SharedScriptedSpell.CanCast, and Cast has no client effect.
 */
using Calratec.Combat;
using Calratec.GameModels.Helpers;
using Calratec.Multiplayer.Models;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Text;

namespace Calratec.GameModels.Models.Spells
{
    public class ScriptedSpell : AbstractSpell
    {
        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            // A missing caster, or args of another type, fail before the script name is read.
            if (context.CastingEntity == null || context.SpellTypeArgs is not ScriptedSpellArgs scriptedSpellArgs)
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            switch (scriptedSpellArgs.Script)
            {
                case "player-bag-space-increase-lvl1":
                    // A target that is absent or is not the local player's character gives Error
                    // rather than NotCastRequirementsMet.
                    if (!TryGetPlayer(context.Target, out ClientPlayerCharacter playerCharacter))
                    {
                        return CanCastSpellResult.Error;
                    }

                    return SharedScriptedSpell.CanCast_BagSpaceIncreaseLvl1(playerCharacter.Character);

                case "player-reset-favours":
                    if (!TryGetPlayer(context.Target, out playerCharacter))
                    {
                        return CanCastSpellResult.Error;
                    }

                    return SharedScriptedSpell.CanCast_ResetFavours(playerCharacter.Character);

                case "player-teleport-home":
                    if (!TryGetPlayer(context.Target, out playerCharacter))
                    {
                        return CanCastSpellResult.Error;
                    }

                    return SharedScriptedSpell.CanCast_TeleportHome(playerCharacter.Character);
            }

            // This is reached for any script name not listed above, including null.
            return SharedScriptedSpell.CanCast(context);
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
        }

        /// <summary>
        /// Only the local player's character matches, by entity id. A null id or any other entity
        /// yields false, with playerCharacter set to null.
        /// </summary>
        private static bool TryGetPlayer(Guid? targetEntityId, [MaybeNullWhen(false)] out ClientPlayerCharacter playerCharacter)
        {
            if (targetEntityId.HasValue && GameState.LocalPlayer.Character.Character.EntityId == targetEntityId.Value)
            {
                playerCharacter = GameState.LocalPlayer.Character;
                return true;
            }

            playerCharacter = null;
            return false;
        }

        public override void GetToolTipText(StringBuilder sb, object? spellArgs)
        {
            if (spellArgs is not ScriptedSpellArgs scriptedSpellArgs)
            {
                return;
            }

            // Unknown script names add no tooltip text.
            switch (scriptedSpellArgs.Script)
            {
                case "player-bag-space-increase-lvl1":
                    // The int cast truncates toward zero, so a flag value of 2.9 shows as 2.
                    var bagIncrease = (int)LocalPlayerFlags.GetFlagValue1("bag_space_increase_lvl1");
                    const int maxAmount = 6;
                    // The format string gets the fixed maximum of 6 first and the current increase
                    // second.
                    sb.AppendLine(StringDefinitions.GetFormatString("Spell_Scripted_BagIncrease", maxAmount.ToString(), bagIncrease.ToString()));
                    break;
                case "player-reset-favours":
                    sb.AppendLine(StringDefinitions.GetString("Spell_Scripted_ResetFavours"));
                    break;
                case "player-teleport-home":
                    sb.AppendLine(StringDefinitions.GetString("Spell_Scripted_CoinTeleportHome"));
                    break;
            }
        }
    }
}
