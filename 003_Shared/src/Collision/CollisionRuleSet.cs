using DorleZa.Shared.Collision;

namespace Shared.Collision
{
    /// <summary>
    /// Shared rule instances. Nudge pushes a mover out along the contact; Separate pushes two
    /// bodies apart at SeperationSpeed. Only EntityRules separates.
    /// </summary>
    public static class CollisionRuleSet
    {
        /// <summary>
        /// Collision rules for projectile VS terrain collision
        /// </summary>
        public static readonly CollisionRules ParticleTerrainRules = new CollisionRules() { Nudge = true, Separate = false };

        /// <summary>
        /// Collision rules for entity (like player) VS terrain collision
        /// </summary>
        public static readonly CollisionRules TerrainRules = new CollisionRules() { Nudge = true, Separate = false };

        /// <summary>
        /// Collision rules for entity (like player) VS Entity (like enemy) collision
        /// </summary>
        public static readonly CollisionRules EntityRules = new CollisionRules() { Nudge = false, Separate = true, SeperationSpeed = 6 };

        /// <summary>
        /// Collision rules for entity (like player) VS immovable entity (like door) collision
        /// </summary>
        public static readonly CollisionRules ImmovableEntityRules = new CollisionRules() { Nudge = true, Separate = false };
    }
}
