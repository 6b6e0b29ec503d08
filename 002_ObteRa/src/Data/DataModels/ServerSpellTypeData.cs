/*
 * Maps a spell type id to the server spell instance that implements it.
 */
using ObteRa.Models.Spells;

namespace ObteRa.Data.DataModels;

public class ServerSpellTypeData
{
    public required string Id;
    public required AbstractServerSpell Spell;
}
