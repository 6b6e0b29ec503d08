/*
 * Gives a town a new name; the character id is optional and may be null.
 */
namespace ObteRa.MessageModels.Towns;

public class SetNewTownNameMessage
{
    public Guid TownId;
    public string Name;
    public Guid? CharacterId;
}
