/*
 * Identifies one cast by its player id, its cast id and a part number.
 */
namespace ObteRa.MessageModels.Spell;

public class RemoveCastPlayerSpellMessage
{
    public int PlayerId;
    public ushort CastId;
    public short Part;
}
