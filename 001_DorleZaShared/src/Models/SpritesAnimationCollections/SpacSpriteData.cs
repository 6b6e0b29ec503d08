/*
 * Places one sprite from a named sheet: frame index, offset, opacity, integer angle, flip, scale,
 * tag, depth offset and display flags.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacSpriteData
    {
        public string SpriteSheetName;

        public int Frame;

        public Vector2 Offset;

        public float Opacity;

        public int Angle;

        public bool Flip;

        public float Scale;

        public int Tag;

        public bool Horizontal3D;

        public bool HorizontalAndVertical;

        public float DepthOffset;

        public bool Hidden;
    }
}
