/*
 * Holds the display settings of one sprite in an animation collection, filled from SpacSpriteData
 * by FromSpacData. FromSpacData copies the display fields and converts the stored angle from
 * degrees to radians.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacSprite
    {
        public int SpriteSheetIndex;
        public int Frame;
        public Vector2 Offset;
        public float Opacity;
        public float Angle;
        public bool Flip;
        public float Scale;
        public int Tag;
        public bool Horizontal3D;
        public bool HorizontalAndVertical;
        public float DepthOffset;
        public string VariationName;
        public bool Hidden;

        /// <summary>
        /// An Angle of 90 in the data becomes about 1.5708 here. SpriteSheetIndex, VariationName
        /// and HorizontalAndVertical... are set as follows: SpriteSheetIndex and VariationName are
        /// not assigned, so they stay 0 and null.
        /// </summary>
        public static SpacSprite FromSpacData(SpacSpriteData spriteData)
        {
            return new SpacSprite()
            {
                Angle = MathHelper.ToRadians(spriteData.Angle),
                Flip = spriteData.Flip,
                Frame = spriteData.Frame,
                Offset = spriteData.Offset,
                Opacity = spriteData.Opacity,
                Scale = spriteData.Scale,
                Tag = spriteData.Tag,
                Horizontal3D = spriteData.Horizontal3D,
                DepthOffset = spriteData.DepthOffset,
                Hidden = spriteData.Hidden,
                HorizontalAndVertical = spriteData.HorizontalAndVertical
            };
        }
    }
}
