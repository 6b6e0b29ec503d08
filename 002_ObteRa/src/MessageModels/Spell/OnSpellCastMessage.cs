using Shared.Helpers;
using Shared.Models.Items;

namespace ObteRa.MessageModels.Spell;

/// <summary>
/// A spell the server cast, for the players to cast it as well: its arguments, the context it was
/// cast in, its target, and the item it was cast with, if any.
/// </summary>
public class OnSpellCastMessage
{
    public CastSpellArgs CastSpellArgs = null!;
    public SpellCastArgs CastContext;
    public Guid? Target;
    public ItemInstanceModel? ItemInstance;
}
