/*
 * One frame: its sprites, its VFX triggers and its tick length.
 */
namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacFrame
    {
        public SpacSprite[] Sprites;

        public SpacVfxTrigger[] Triggers;

        public float TickLength;
    }
}
