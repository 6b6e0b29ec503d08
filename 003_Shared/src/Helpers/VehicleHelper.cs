/*
 * Picks where the driver goes on leaving a vehicle: one combined half-width of both bounding boxes
 * from the vehicle's position. The spot is behind the vehicle, against its 2D velocity, when it is
 * moving, and in a random direction when that velocity is zero.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Shared.Helpers;

public static class VehicleHelper
{
    public static Vector3 GetVehicleExitPosition(EntityWrapper driverEntity, EntityWrapper vehicleEntity)
    {
        var distance = vehicleEntity.Shape.BoundingBox.Width / 2 + driverEntity.Shape.BoundingBox.Width / 2;
        if (vehicleEntity.Velocity.ToVector2() != Vector2.Zero)
        {
            var velDir = vehicleEntity.Velocity.ToVector2();
            velDir = velDir.NormalizeReturnSafe();
            return vehicleEntity.Position - velDir.ToVector3Xy() * distance;
        }
        else {
            var angle = Random.Shared.NextSingle() * MathF.PI * 2;
            var dirVec2 = new Vector2(MathF.Cos(angle), MathF.Sin(angle));
            return vehicleEntity.Position + dirVec2.ToVector3Xy() * distance;
            
        }
    }
}
