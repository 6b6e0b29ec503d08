/*
 * Holds the settings of a visual effect trigger: which Spac id and animation it names, plus
 * offset, opacity, angle, flip, scale, depth offset, visibility and whether it attaches to the
 * entity.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacVfxTrigger
    {
        public string SpacId;
        public string AnimationName;
        public Vector2 Offset;
        public float Opacity;
        public float Angle;
        public bool Flip;
        public float Scale;
        public float DepthOffset;
        public bool Hidden;
        public bool AttachToEntity;

        /// <summary>
        /// Copies every field from SpacVfxTriggerData and converts Angle from degrees to radians,
        /// so 180 becomes π.
        /// </summary>
        public static SpacVfxTrigger FromSpacData(SpacVfxTriggerData triggerData)
        {
            return new SpacVfxTrigger()
            {
                Angle = MathHelper.ToRadians(triggerData.Angle),
                SpacId = triggerData.SpacId,
                AnimationName = triggerData.AnimationName,
                Flip = triggerData.Flip,
                Offset = triggerData.Offset,
                Opacity = triggerData.Opacity,
                Scale = triggerData.Scale,
                DepthOffset = triggerData.DepthOffset,
                Hidden = triggerData.Hidden,
                AttachToEntity = triggerData.AttachToEntity,
            };
        }
    }
}
