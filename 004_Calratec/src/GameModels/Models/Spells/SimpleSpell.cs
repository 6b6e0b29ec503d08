/*
 * A spell whose cast check and cast effect are supplied as delegates at construction. Cast passes
 * only the context to the effect and ignores the projectile system and cast args.
 */
using Calratec.Combat;
using System;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Helpers;

namespace Calratec.GameModels.Models.Spells
{
    public class SimpleSpell : AbstractSpell
    {
        /// <summary>
        /// A shared placeholder whose check always returns Error and whose effect does nothing.
        /// </summary>
        public static readonly SimpleSpell Empty = new(_ => CanCastSpellResult.Error, _ => { });

        private readonly Func<SpellCastingContext, CanCastSpellResult> _canCastCheck;
        private readonly Action<SpellCastingContext> _onCast;

        public SimpleSpell(Func<SpellCastingContext, CanCastSpellResult> canCastCheck, Action<SpellCastingContext> onCast)
        {
            _canCastCheck = canCastCheck;
            _onCast = onCast;
        }

        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            return _canCastCheck(context);
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
            // Cast effect
            _onCast(context);
        }
    }
}
