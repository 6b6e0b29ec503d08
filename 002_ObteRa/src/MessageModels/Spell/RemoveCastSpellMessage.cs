/*
 * Identifies one cast by its cast id and part, and adds a 2D position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Spell;

public class RemoveCastSpellMessage
{
    public ushort CastId;
    public short Part;
    public Vector2 Position;
}
