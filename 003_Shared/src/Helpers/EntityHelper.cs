/*
 * Entity helpers for an edge-to-edge distance that allows for collision widths, and for repeatable
 * pseudo-random numbers seeded from an entity's Guid.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Spells;

namespace Shared.Helpers
{
    public static class EntityHelper
    {
        /// <summary>
        /// Returns the distance between the two objects (with collisions) centered, takes collision width into account
        /// </summary>
        public static float DistanceBetweenCollisions(EntityWrapper entity1, EntityWrapper entity2)
        {
            var distance = (entity1.Position2-entity2.Position2).Length();

            if (entity1.Mask.HasFlags(Component.Collision) && entity1.Shape != null)
            {
                distance -= entity1.Shape.BoundingBox.Width / 2f;
            }

            if (entity2.Mask.HasFlags(Component.Collision) && entity2.Shape != null)
            {
                distance -= entity2.Shape.BoundingBox.Width / 2f;
            }

            return distance;
        }
        
        /// <summary>
        /// A Guid's hash depends only on its value, so the same id and amount always give the same
        /// number.
        /// </summary>
        public static int GetEntityIdBasedRandom(Guid id, int amount)
        {
            return TileRandom.RandomPositiveInt(id.GetHashCode(), amount);
        }
        
        public static int GetEntityIdBasedRandom(Guid id, int amount, int seed)
        {
            int newSeed = TileRandom.Hash(id.GetHashCode(), seed);
            
            return TileRandom.RandomPositiveInt(newSeed, amount);
        }
    }
}
