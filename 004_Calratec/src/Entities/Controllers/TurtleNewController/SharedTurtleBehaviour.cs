using Microsoft.Xna.Framework;
using Shared.Entity;

namespace ObteRa.Entities.ControllerSets.TurtleNew;

/// <summary>
/// The turtle's states, as its server sets them.
/// </summary>
public static class TurtleStates
{
    public const int Idle = 0;
    public const int Walk = 1;
    public const int Shell = 2;
    public const int Withdraw = 3;
    public const int Emerge = 4;
}

/// <summary>
/// How a turtle moves, the same on the server and its clients: in its shell it walks no more
/// but slides, bouncing off walls, and an explosive turtle thrown hard enough blows up on what it
/// hits.
/// </summary>
public static class SharedTurtleBehaviour
{
    /// <summary>
    /// Withdrawn or in its shell, the turtle stops walking and only slides.
    /// </summary>
    public static void Update(EntityWrapper entity, int state)
    {
        if (state is TurtleStates.Shell or TurtleStates.Withdraw)
        {
            entity.Acceleration = Vector3.Zero;
        }
    }

    /// <summary>
    /// An explosive turtle still flying from a throw blows up when it hits at threshold speed or
    /// more.
    /// </summary>
    public static bool ShouldExplode(EntityWrapper entity, bool isExplosive, bool isThrown, Vector3 velocity, float threshold)
    {
        return isExplosive && isThrown && velocity.Length() >= threshold;
    }

    /// <summary>
    /// The shell bounces off the wall: what the wall took of the movement along the ground is
    /// turned back.
    /// </summary>
    public static void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
    {
        velocity.X = 2 * velocity.X - previousVelocity.X;
        velocity.Y = 2 * velocity.Y - previousVelocity.Y;
    }

    /// <summary>
    /// Bumping into another entity changes nothing of the collision's own result.
    /// </summary>
    public static bool OnEntityCollision(EntityWrapper entity, EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = default;
        return false;
    }
}
