using Microsoft.Xna.Framework;
using Shared;

namespace Calratec.Entities;

public static class ThrowHelper
{
    /// <summary>
    /// The velocity that throws something from startPosition, at speed along the ground, so it
    /// comes down heightOffset above a target that keeps moving at targetVelocity: the target is
    /// led by leadFactor of its movement over the flight, and gravity pulls the throw down as it
    /// does every thrown entity. Returns the velocity and the time of the flight.
    /// </summary>
    public static (Vector3 Velocity, float Time) CalculateThrow(Vector3 targetPosition, Vector3 targetVelocity, Vector3 startPosition,
        float heightOffset, float speed, float leadFactor = 1f, float gravity = SharedGlobals.Gravity)
    {
        var aim = targetPosition;
        var time = 0f;
        // A few rounds: the time of the flight decides where the target will be, and that
        // decides the time.
        for (var i = 0; i < 3; i++)
        {
            var distance = Vector2.Distance(new Vector2(aim.X, aim.Y), new Vector2(startPosition.X, startPosition.Y));
            time = MathF.Max(distance / speed, 0.1f);
            aim = targetPosition + targetVelocity * time * leadFactor;
        }

        var rise = aim.Z + heightOffset - startPosition.Z;
        var velocity = new Vector3(
            (aim.X - startPosition.X) / time,
            (aim.Y - startPosition.Y) / time,
            (rise + 0.5f * gravity * time * time) / time);
        return (velocity, time);
    }
}
