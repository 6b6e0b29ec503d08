/*
 * Same shape as SpacDirectionsAnimation, but its animations are SpacAnimationData.
 */
namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacDirectionsAnimationData
    {
        public string AnimationName;
        public SpacAnimationData[] SpritesAnimations;
    }
}
