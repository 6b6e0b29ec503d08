/*
 * Identifies one cast by its owner entity, its cast id and a part number.
 */
namespace ObteRa.MessageModels.Spell;

public class RemoveCastEntitySpellMessage
{
    public Guid OwnerId;
    public ushort CastId;
    public short Part;
}
