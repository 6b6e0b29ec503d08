/*
 * Carries many world item models so they can be spawned in one message.
 */
using Shared.Models.Items;

namespace ObteRa.MessageModels.WorldItems;

public class SpawnWorldItemsMessage
{
    public List<WorldItemModel> WorldItemModels = new();
}
