/*
 * Data counterpart of SpacAnimation, holding SpacFrameData frames instead.
 */
namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacAnimationData
    {
        public SpacFrameData[] Frames;
    }
}
