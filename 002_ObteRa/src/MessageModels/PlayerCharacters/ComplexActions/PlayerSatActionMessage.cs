/*
 * Message data: the new action state, the carrier id and an optional position from before sitting.
 */
using Microsoft.Xna.Framework;
using ObteRa.MessageModels;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class PlayerSatActionMessage
{
    public PlayerCharacterActionState NewState;
    public Guid CarrierId;
    public Vector3? PositionBeforeSitting;
}
