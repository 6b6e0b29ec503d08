using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;

namespace Shared.Models.Items;

/// <summary>
/// Dropped item or furniture. ItemInstanceId must be set when the object is created, but it may be
/// null.
/// </summary>
public class WorldItemModel
{
    public Guid Id;
    public required string DataId;
    public required int StackCount;
    public WorldItemType Type;

    public string? DisplayNameOverride;
    
    public required Guid? ItemInstanceId;
    
    public required Vector3 Position;
    public Vector3 Velocity;

    public bool InRest;
    [Unmanaged] public float FloorHeight;

    public enum WorldItemType : byte
    {
        Item,
        Furniture,
        // Values that only the client tells apart.
        Sugar25 = 2,
        // The same values under the names that the client uses.
        FurniturePiece = Furniture
    }
}
