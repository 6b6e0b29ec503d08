/*
 * Request data naming a player character by its id.
 */
namespace ObteRa.MessageModels.PlayerCharacters;

public class GetCharacterInventoryMessage
{
    public Guid PlayerCharacterId;
}
