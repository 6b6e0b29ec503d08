/*
 * Carries the model of one world item to spawn.
 */
using Shared.Models.Items;

namespace ObteRa.MessageModels.WorldItems;

public class SpawnWorldItemMessage
{
    public WorldItemModel WorldItemModel;
}
