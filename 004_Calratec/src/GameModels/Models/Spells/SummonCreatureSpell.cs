/*
 * Lets a summon-creature spell pass the client cast check for any context, even one without a
 * caster, with no client cast effect and no tooltip text.
 */
using Calratec.Combat;
using System.Text;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells;
using Shared.Helpers;

namespace Calratec.GameModels.Models.Spells
{
    public class SummonCreatureSpell : AbstractSpell
    {
        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            return CanCastSpellResult.Success;
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
        }

        public override void GetToolTipText(StringBuilder sb, object? spellArgs)
        {
        }
    }
}
