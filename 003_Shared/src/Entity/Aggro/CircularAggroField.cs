using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Shared.Entity.Components;

namespace Shared.Entity.Aggro;

//Works for both no boundary and boundary aggro
public class CircularAggroField : IAggroField
{
    /// <summary>
    /// Radii are given in tiles and stored in world units at 16 per tile, mostly squared for
    /// distance checks.
    /// </summary>
    public readonly float Radius;
    public readonly float RadiusSquare;
    public readonly float LossRadiusSquare;
    public readonly float ChainRadiusSquare;

    /// <summary>
    /// For example 5 aggro tiles give a radius of 80 and a RadiusSquare of 6400.
    /// </summary>
    public CircularAggroField(float aggroTiles, float loseTiles, float chainTiles)
    {
        Radius = aggroTiles * SharedGlobals.TileSize;
        RadiusSquare = Radius * Radius;

        var losingTilesDistance = loseTiles * SharedGlobals.TileSize;
        LossRadiusSquare = losingTilesDistance * losingTilesDistance;

        var chainingTilesDistance = chainTiles * SharedGlobals.TileSize;
        ChainRadiusSquare = chainingTilesDistance * chainingTilesDistance;
    }


    public bool CheckIfLostTarget(Vector2 position, Vector2 targetPosition)
    {
        var dif = position - targetPosition;
        var distSquared = dif.LengthSquared();
        // Inside or exactly on the loss radius, the target is still held.
        if (distSquared <= LossRadiusSquare)
        {
            return false;
        }

        //target too far away


        return true;
    }

    public bool CheckIfTriggerDistance(Vector2 position, Vector2 targetPosition)
    {
        return (position - targetPosition).LengthSquared() <= RadiusSquare;
    }


    /// <summary>
    /// Collects enemies in the aggro radius plus the aggro targets of nearby same-faction allies,
    /// so allies join fights. A target can be added more than once.
    /// </summary>
    public void GetTriggeringEntities(EntityWrapper owner, List<EntityWrapper> resultList)
    {
        var triggeringMask = owner.FactionMask;
        foreach (var entity in owner.System.GetEntitiesInCircleArea(owner.Position2, Radius))
        {
            if (entity.Eid == owner.Eid)
                continue;
            // Only entities with a faction component count.
            if (!entity.Mask.HasFlags(Component.Faction))
                continue;

            if (entity.FactionMask.HasAnyFlags(triggeringMask))
            {
                //are same faction
                if (!entity.Mask.HasFlags(Component.Aggressive))
                {
                    continue;
                }

                var distance = owner.Position2 - entity.Position2;

                // Allies beyond the chain radius are ignored even when inside the aggro radius.
                if (distance.LengthSquared() > ChainRadiusSquare)
                {
                    continue;
                }
 
                //there should never be a instance in which a entity is in factionMask without a target
                if (entity.TargetOfAggro == null)
                {
                    continue;
                }
                if (entity.TargetOfAggro.Removed)
                {
                    continue; //make sure to check, aggroField may not run in the same game loop before the entities are actually removed
                }
                if (entity.TargetOfAggro.FactionMask.HasAnyFlags(owner.FactionMask)) //this check is mandatory, since chain enemies can become allies
                {
                    continue;
                }
                if (CheckIfLostTarget(entity.Position2, entity.TargetOfAggro.Position2))
                    continue; //we don't care if our enemy friend lost aggro, we just want to know if they have a target

                resultList.Add(entity.TargetOfAggro);
            }
            else
            {
                // Walls in enemy factions never trigger aggro.
                if (entity.EntityFlags.HasFlags(EntityFlags.Wall)) continue;
                resultList.Add(entity);
            }
        }
    }
}
