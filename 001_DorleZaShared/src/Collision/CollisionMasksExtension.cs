/*
 * Bit-flag helpers for CollisionMasks. HasFlags is true only when every bit of flag is set, so a
 * zero flag always passes. The ref extensions set, clear or flip bits on the caller's own
 * variable.
 */
namespace DorleZa.Shared.Collision
{
    public static class CollisionMasksExtension
    {
        public static bool HasFlags(this CollisionMasks mask, CollisionMasks flag)
        {
            return (mask & flag) == flag;
        }

        public static void SetFlag(this ref CollisionMasks mask, CollisionMasks flags)
        {
            mask = mask | flags;
        }

        public static void RemoveFlag(this ref CollisionMasks mask, CollisionMasks flags)
        {
            mask = mask & ~flags;
        }

        public static void ToggleFlag(this ref CollisionMasks mask, CollisionMasks flags)
        {
            mask = mask ^ flags;
        }
    }
}
