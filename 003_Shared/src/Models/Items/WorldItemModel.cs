using DorleZa.Shared.Helpers;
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

    /// <summary>
    /// One step of a thrown item's fall onto a floor of the given height, as the client and the
    /// server move it: friction on the ground, the move, gravity above the floor and the landing.
    /// Returns the height above the floor after the move, before the landing snaps it.
    /// </summary>
    public float Fall(float floorHeight, float dt)
    {
        float zDifference = Position.Z - floorHeight;

        const float groundFrictionIncrease = 320f;
        const float airFrictionFactor = 1f;
        
        // On the ground, 1E-14 raised to dt makes the factor independent of frame rate; about
        // 0.58 per 16 ms frame, so sliding stops almost at once.
        float walkingFrictionFactor = zDifference < 0.1f 
                ? (float)Math.Pow(1E-14, dt) 
                : (float)Math.Pow(airFrictionFactor, dt);
        
        Velocity.X *= walkingFrictionFactor;
        Velocity.Y *= walkingFrictionFactor;

        Position += Velocity * dt;

        zDifference = Position.Z - floorHeight;
        
        if (zDifference > 0)
        {
            // The constant is named friction but acts as gravity on Z: 320 units per second
            // squared while above the floor.
            Velocity.Z -= groundFrictionIncrease * dt;
        }
        else if (Velocity.Z < 0)
        {
            // A landing halves all velocity. The item bounces only if it still falls faster
            // than 6 and moves sideways faster than about 4.9 (the square root of 24);
            // otherwise it stops on the floor.
            Velocity *= 0.5f;

            if (Velocity.Z > -6 
                || Velocity.ToVector2().LengthSquared() < 24)
            {
                Velocity.Z = 0;
            }
            else
            {
                Velocity.Z *= -1f;
            }
        
            Position.Z = floorHeight;
        }

        return zDifference;
    }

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
