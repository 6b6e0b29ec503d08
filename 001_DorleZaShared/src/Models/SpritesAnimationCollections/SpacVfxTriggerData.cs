/*
 * One effect trigger: the SpacId and animation to play, plus offset, opacity, angle, flip, scale,
 * depth, visibility and entity attachment.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacVfxTriggerData
    {
        public string SpacId;

        public string AnimationName;

        public Vector2 Offset;

        public float Opacity;

        public int Angle;

        public bool Flip;

        public float Scale;

        public float DepthOffset;

        public bool Hidden;

        public bool AttachToEntity;
    }
}
