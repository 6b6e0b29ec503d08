/*
 * Data form of SpacFrame. Its trigger array is named VfxTriggers, not Triggers.
 */
namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacFrameData
    {
        public SpacSpriteData[] Sprites;

        public SpacVfxTriggerData[] VfxTriggers;

        public float TickLength;
    }
}
