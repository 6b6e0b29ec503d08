/*
 * Pairs one spell model with an array of on-use spells.
 */
using Shared.Models.Spells;

namespace Shared.Helpers;

public struct WeaponSpellsData
{
    public SpellDataModel Spell;
    public OnUseSpell[] OnUseSpells;
}
