/*
 * Batches world item moves as pairs of an item id and a 3D target position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.WorldItems;

public class MoveWorldItemsMessage
{
    public List<(Guid worldItemId, Vector3 targetPosition)> WorldItemModels = new();
}
