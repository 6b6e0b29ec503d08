/*
 * Message data: the new action state and the attached entity's id.
 */
using ObteRa.MessageModels;

namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class PlayerAttachedEntityMessage
{
    public PlayerCharacterActionState NewState;
    public Guid AttachedEntityId;
}
