/*
 * Draws one frame of a sprite sheet, either once with optional rotation and smoothing or tiled
 * across the bounds. Measuring returns the sprite size times the UI scale and Scale, or zero
 * without a sheet.
 */
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components
{
    public class CandideImage : CandideUiComponent
    {
        private SpriteSheet _spriteSheet;

        public SpriteSheet SpriteSheet
        {
            get => _spriteSheet;
            set
            {
                // Setting the same sheet or scale skips remeasuring. Frame has no such hook
                // because the sprite size does not depend on it.
                if(_spriteSheet == value)
                    return;
                _spriteSheet = value;
                InvalidateMeasure();
            }
        }
        
        public int Frame;
        public float ImageRotation;
        public bool Repeating;
        public bool DrawSmooth;

        private Vector2 _scale = Vector2.One;
        public Vector2 Scale {
            get => _scale;
            set
            {
                if(value == _scale)
                    return;
                _scale = value;
                InvalidateMeasure();
            }
        }

        public override void Update(GameTime gameTime)
        {
        }

        protected override void InternalDraw(UiRenderContext context)
        {
            // A null sheet draws nothing and measures as zero.
            if (SpriteSheet == null) return;

            var position = ActualBounds.Location.ToVector2();

            if (Repeating)
            {
                var frame = SpriteSheet.GetFrame(Frame);
                // The tile counts are the bounds in unscaled pixels divided by the frame size times Scale. For
                // example, at scale 2 a 128-wide area with a 16-wide frame gives 64 / 16 = 4
                // tiles.
                context.DrawSpriteRepeating(SpriteSheet, frame, position, Scale, ((float)ActualBounds.Width / CandideUiSystem.Scale) / (frame.Width * Scale.X), ((float)ActualBounds.Height / CandideUiSystem.Scale) / (frame.Height * Scale.Y));
            }
            else
            {
                context.DrawSprite(SpriteSheet, Frame, position, Scale, ImageRotation, DrawSmooth);
            }
        }

        protected override Vector2 InternalMeasure(Vector2 availableSize)
        {
            // For example, a 16-wide sprite at UI scale 2 and Scale 1.5 measures 48.
            return new Vector2((SpriteSheet?.SpriteWidth ?? 0), (SpriteSheet?.SpriteHeight ?? 0)) * CandideUiSystem.Scale * Scale;
        }
    }
}
