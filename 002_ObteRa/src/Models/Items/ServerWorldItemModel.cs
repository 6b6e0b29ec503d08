using DorleZa.Shared.Serialization.Attributes;
using Shared.Models.Items;

namespace ObteRa.Models.Items;

/// <summary>
/// An item lying in a world. For a while after it is dropped only its owner (when it has one)
/// picks it up, and not the player who dropped it (the anti priority).
/// </summary>
public class ServerWorldItemModel
{
    public WorldItemModel WorldItemModel = null!;
    public Guid WorldId;
    public int? OwnerPlayerId;
    public int? AntiPriorityPlayerId;
    public TimeSpan DroppedAt;
    /// <summary>
    /// Its leaf in its world's tree of items; not saved.
    /// </summary>
    [Unmanaged] public int TreeId = -1;
}
