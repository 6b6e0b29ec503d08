/*
 * Names, by id, the world item to remove.
 */
namespace ObteRa.MessageModels.WorldItems;

public class RemoveWorldItemMessage
{
    public Guid WorldItemId;
}
