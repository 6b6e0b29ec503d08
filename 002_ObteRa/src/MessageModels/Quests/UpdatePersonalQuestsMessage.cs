/*
 * Ties an UpdateQuestsMessage to one character, named by its Guid.
 */
namespace ObteRa.MessageModels.Quests;

public class UpdatePersonalQuestsMessage
{
    public Guid CharacterId;
    public UpdateQuestsMessage UpdateQuestsMessage;
}
