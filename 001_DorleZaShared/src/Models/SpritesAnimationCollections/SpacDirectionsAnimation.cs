/*
 * Pairs an animation name with an array of SpacAnimation variants.
 */
namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacDirectionsAnimation
    {
        public string AnimationName;
        public SpacAnimation[] SpritesAnimations;
    }
}
