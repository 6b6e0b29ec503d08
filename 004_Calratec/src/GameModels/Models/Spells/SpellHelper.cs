/*
 * Grants skill experience to the local player's character when a spell that player owns hits an
 * entity with health.
 */
using Calratec.GameModels.Managers;
using Calratec.Multiplayer;
using ObteRa;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Entity.Components;

namespace Calratec.GameModels.Models.Spells
{
    public static class SpellHelper
    {
        public static void PlayerExperienceSpellHit(ProjectileHitData data, CastSpell spell, float? expAmount = null)
        {
            if (!PlayerHelper.IsLocalPlayer(spell.Owner))
            {
                return;
            }

            if (data.Victim == null)
            {
                return;
            }

            if (!data.Victim.Mask.HasFlags(Component.Health))
            {
                return;
            }

            // The global base gain is used unless an amount is given; passing 5 awards 5, whatever
            // the base is.
            var expToAdd = GameplayGlobals.BaseExperienceGainOnSpellHit;
            if (expAmount != null)
            {
                expToAdd = expAmount.Value;
            }

            // The skill type is the spell's bonus-damage skill type, and it is null when the spell
            // has no AttackSpellArgs.
            SkillsManager.AddExperienceToSkillType(GameState.LocalPlayer.Character.Character, spell.Context.Spell.AttackSpellArgs?.SkillTypeBonusDamage, expToAdd);
        }
    }
}
