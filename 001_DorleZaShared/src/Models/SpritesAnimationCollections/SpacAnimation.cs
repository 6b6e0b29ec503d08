/*
 * One animation, stored as an ordered array of SpacFrame values.
 */
namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacAnimation
    {
        public SpacFrame[] Frames;
    }
}
