using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace ObteRa.Entities.ControllerSets.Cyclops;

/// <summary>
/// The layout of the cyclops arena, the same on the server and its clients: a ring of floor
/// around the hole the cyclops rises from, and the entrance at the south of the ring, which rocks
/// block while the fight locks the world.
/// </summary>
public static class ServerCyclopsArenaController
{
    /// <summary>
    /// The middle of the hole, from the arena's position.
    /// </summary>
    public static readonly Vector2 HoleOffset = new(0, -256 - 64);
    public const float HoleRadius = 405f;

    /// <summary>
    /// Where the body stands in the hole, from the arena's position.
    /// </summary>
    public static readonly Vector3 BodyTargetOffset = new(HoleOffset, 0);

    /// <summary>
    /// Where each arm rests on the ring, from the body: 480 apart.
    /// </summary>
    public static readonly Vector3 LeftArmOffset = new(-240, 400, 0);
    public static readonly Vector3 RightArmOffset = new(240, 400, 0);

    /// <summary>
    /// The blocked entrance, 35 tiles of 8 south of the arena's position, from the arena's position.
    /// </summary>
    public static readonly RectangleF EntranceArea = new(-80, 35 * 8, 160, 80);

    private static readonly List<EntityWrapper> EntityReuseList = [];

    /// <summary>
    /// Each entity in the hole, but those that belong there (isPartOfCyclops), is handed with the
    /// hole's middle to onEntityInHole.
    /// </summary>
    public static void SharedHandleHoleCollision(EntityWrapper arena, Action<EntityWrapper, Vector2> onEntityInHole, Func<EntityWrapper, bool> isPartOfCyclops)
    {
        Vector2 holeCenter = arena.Position2 + HoleOffset;
        foreach (EntityWrapper entity in arena.System.GetEntitiesInCircleArea(holeCenter, HoleRadius))
        {
            if (entity.Removed || entity.Id == arena.Id || isPartOfCyclops(entity))
            {
                continue;
            }

            onEntityInHole(entity, holeCenter);
        }
    }

    /// <summary>
    /// Each entity in the blocked entrance is handed with the entrance's middle to
    /// onEntityInEntrance.
    /// </summary>
    public static void SharedHandleEntranceCollision(EntityWrapper arena, Action<EntityWrapper, Vector2> onEntityInEntrance)
    {
        var area = new RectangleF(arena.Position2 + EntranceArea.Position, EntranceArea.Width, EntranceArea.Height);
        EntityReuseList.Clear();
        arena.System.GetEntitiesInRectangleArea(area, EntityReuseList);
        foreach (EntityWrapper entity in EntityReuseList)
        {
            if (entity.Removed || entity.Id == arena.Id)
            {
                continue;
            }

            onEntityInEntrance(entity, area.Center);
        }
    }
}
