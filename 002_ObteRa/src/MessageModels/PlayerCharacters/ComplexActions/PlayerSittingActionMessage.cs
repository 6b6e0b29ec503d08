/*
 * Request data: an action id, a carrier id and an optional position from before sitting.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class PlayerSittingActionMessage
{
    public int ActionId;
    public Guid CarrierId;
    public Vector3? PositionBeforeSitting;
}
