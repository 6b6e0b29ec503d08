/*
 * Gives the point where a hit on an entity is placed: the recorded hit position, or the victim's
 * position if none is recorded, shifted along negative Y.
 */
using System;
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;

namespace Shared.Helpers
{
    public static class HitPositionHelper
    {
        public static Vector3 GetHitPosition(this EntityWrapper victim, DamageInfo damageInfo)
        {
            // The offset defaults to 10. An entity with a collision shape uses half its 3D height
            // instead, capped at 10, so a height of 8 gives 4.
            var victimCenterTowardsTop = 10f;
            
            if (victim.Mask.HasFlags(Component.Collision))
            {
                CollisionShape victimCollision = victim.Shape;
                if (victimCollision is not null)
                    victimCenterTowardsTop = MathF.Min(victimCollision.Height3D / 2f, 10f);
            }
            
            return (damageInfo.HitPosition ?? victim.Position) + new Vector3(0, -victimCenterTowardsTop, 0);
        }
    }
}
