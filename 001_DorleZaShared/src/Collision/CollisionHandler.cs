using DorleZa.Shared;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Runtime.CompilerServices;

namespace DorleZa.Shared.Collision
{
    /// <summary>
    /// A class that handles applying collisions (really just a single function myself)... also contains static collision helper functions.
    /// </summary>
    public static class CollisionHandler
    {
        /// <summary>
        /// Checks for a collision and applies the collision using vector math on the <paramref name="position"/>,
        /// where the position is relative to the shape's certain position (the Center of a <see cref="CollisionCircle"/>, the Top-Left of a <see cref="CollisionRectangle"/> or first vertex in <see cref="CollisionPolygon"/>,
        /// and the first vertex in <see cref="CollisionPolyLine"/>).
        /// </summary>
        /// <param name="shape">The collision shape to use to check for collisions for this Height3D.</param>
        /// <param name="entityCollision">The <see cref="EntityCollision"/> to resolve the collision of.</param>
        /// <returns>True if a collision occurred, false otherwise.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
        public static bool ResolveCollision(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, Vector2 collisionVector, CollisionShape shape, CollisionShape entityCollision, CollisionRules rules)
        {
            // The argument order swaps nextPosition and the shape compared to the typed overloads;
            // this matches the CollisionShape overload that starts the double dispatch.
            return shape.Collide(ref position, ref velocity, nextPosition, entityCollision, collisionVector, rules);
        }
    }
}
