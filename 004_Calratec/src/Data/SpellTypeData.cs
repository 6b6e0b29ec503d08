/*
 * Binds a required id to an AbstractSpell; both must be set on creation.
 */
using Calratec.GameModels.Models.Spells;

namespace Calratec.Data;

public class SpellTypeData
{
    public required string Id;
    public required AbstractSpell Spell;
}
