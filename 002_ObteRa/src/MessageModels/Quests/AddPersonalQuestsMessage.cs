/*
 * Ties an AddQuestsMessage to one character, named by its Guid.
 */
namespace ObteRa.MessageModels.Quests;

public class AddPersonalQuestsMessage
{
    public Guid CharacterId;
    public AddQuestsMessage AddQuestsMessage;
}
