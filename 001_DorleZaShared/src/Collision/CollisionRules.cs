/*
 * Options passed into Collide overloads; Nudge lets them correct position on contact.
 */
namespace DorleZa.Shared.Collision
{
    public class CollisionRules
    {
        public bool Nudge;
        public bool Separate;
        public float SeperationSpeed;
    }
}
