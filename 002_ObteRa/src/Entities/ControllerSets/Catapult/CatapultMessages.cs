using Microsoft.Xna.Framework;
using Shared.Helpers;

namespace ObteRa.Entities.ControllerSets.Catapult;

/// <summary>
/// Where the driver aims the catapult, from the catapult, as the other players are told it.
/// </summary>
public class CatapultControllerMessage
{
    public Vector2 RelativeAimPosition;
}

/// <summary>
/// The fire action's arguments: the facing and range the driver fires at, and what the carried
/// entity does where it lands (none when the scoop is empty).
/// </summary>
public class CatapultShootActionArgs
{
    public float ShootDirection;
    public float ShootDistance;
    public CastSpellArgs? SpellArgs;
}
