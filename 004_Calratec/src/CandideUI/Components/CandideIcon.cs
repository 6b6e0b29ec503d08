/*
 * Shows one icon looked up from IconDataBase and can draw a pulsing highlight over it. The size
 * bits in IconFlags set IconPixelSize, which measuring multiplies by the UI scale and Scale.
 * OnStateUpdated sets or clears the Hovered and Pressed bits in the same flags, and drawing passes
 * those flags to GetIcon, so the drawn icon can follow hover and press state.
 */
using System;
using Calratec.Database;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components
{
    public class CandideIcon : CandideUiComponent
    {
        private static readonly SpriteSheet LargeHighlightSheet = Content.SpriteSheet("media/interface/icons/icon_highlight_large");
        private static readonly SpriteSheet MediumHighlightSheet = Content.SpriteSheet("media/interface/icons/icon_highlight_medium");
        
        public bool Highlight;
        public DrawStyle DrawStyle;

        /// <summary>
        /// Unscaled box size taken from the size flags. It drives measuring and the centering
        /// offset for sprites smaller than the box.
        /// </summary>
        protected Vector2 IconPixelSize;
        
        private Vector2 _scale = Vector2.One;
        public Vector2 Scale {
            get => _scale;
            set
            {
                if(_scale == value)
                    return;
                _scale = value;
                InvalidateMeasure();
            }
        }

        private IconData? _iconData = null;
        private IconFlag _iconFlags;
        
        public IconFlag IconFlags {
            get => _iconFlags;
            // Stores every flag but remeasures only when the size class changes, so flipping a
            // hover or press bit never triggers layout.
            set {
                _iconFlags = value;
                var newSize = GetIconSizeForFlags(_iconFlags);
                if (IconPixelSize == newSize)
                {
                    return;
                }
                IconPixelSize = newSize;
                InvalidateMeasure();
            }
        }

        public static Vector2 GetIconSizeForFlags(IconFlag iconFlags = IconFlag.Default)
        {
            // Only the size bits are compared. For example, Medium|Hovered becomes Medium and
            // gives 24, while two size bits together, such as Medium|Large, match no case and
            // throw.
            switch (iconFlags & (IconFlag.Medium | IconFlag.Large | IconFlag.Huge))
            {
                case 0:
                    return new Vector2(18);
                case IconFlag.Medium:
                    return new Vector2(24);
                case IconFlag.Large:
                    return new Vector2(32);
                case IconFlag.Huge:
                    return new Vector2(96);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public string Icon
        {
            get => _iconData?.Id;
            set
            {
                // The same id skips the lookup. Null clears the icon, and any other id goes
                // through GetIconOrMissing. Size depends only on the flags, so no remeasure is
                // needed here.
                if (_iconData?.Id == value)
                {
                    return;
                }

                if (value == null)
                    _iconData = null;
                else
                    _iconData = IconDataBase.GetIconOrMissing(value);
            }
        }

        public IconData? IconData
        {
            get => _iconData;
            set
            {
                // Equality is by Id only, so assigning a different value with the same Id keeps
                // the stored one.
                if (_iconData?.Id == value?.Id)
                {
                    return;
                }
                _iconData = value;
            }
        }

        public CandideIcon(IconFlag initialFlags = IconFlag.Medium)
        {
            IconFlags = initialFlags;
        }
        public override void Update(GameTime gameTime)
        {
        }

        protected override void InternalDraw(UiRenderContext context)
        {
            // Without icon data nothing is drawn, but the measured space is still taken.
            if (!_iconData.HasValue)
            {
                return;
            }

            var iconAndTooltip = _iconData.Value.GetIcon(_iconFlags);

            var position = BorderBounds.Location.ToVector2();

            if (DrawStyle == DrawStyle.DrawCentered)
            {
                // Centers a smaller sprite in the box. A Medium box of 24 with an 18-pixel sprite
                // shifts by (24 - 18) / 2 = 3 units, times the UI scale.
                position += (IconPixelSize - new Vector2(iconAndTooltip.SpriteSheet.SpriteWidth, iconAndTooltip.SpriteSheet.SpriteHeight)) / 2 * CandideUiSystem.Scale;
            }
            
            context.DrawIcon(iconAndTooltip, position, _scale);

            if (!Highlight)
            {
                return;
            }
            
            // Large is tested before Medium. An icon with only Huge or no size bit gets no
            // highlight.
            if (_iconFlags.HasFlag(IconFlag.Large))
            {
                // The context opacity is saved and restored so the animated highlight opacity does
                // not carry over to later draws.
                var oldOpacity = context.Opacity;
                context.Opacity = CandideUiAnimationSystem.GetIconHighlightOpacity();
                context.DrawSprite(LargeHighlightSheet, null, position, _scale);
                context.Opacity = oldOpacity;
            }
            else if (_iconFlags.HasFlag(IconFlag.Medium))
            {
                var oldOpacity = context.Opacity;
                context.Opacity = CandideUiAnimationSystem.GetIconHighlightOpacity();
                context.DrawSprite(MediumHighlightSheet, null, position, _scale);
                context.Opacity = oldOpacity;
            }
        }
        
        protected override Vector2 InternalMeasure(Vector2 availableSize)
        {
            return IconPixelSize * CandideUiSystem.Scale * _scale;
        }

        public override void OnStateUpdated()
        {
            // While disabled, the hover and press bits keep whatever values they had.
            if (State.HasFlag(UiComponentState.Disabled))
            {
                return;
            }

            if (State.HasFlag(UiComponentState.Hovered))
            {
                _iconFlags |= IconFlag.Hovered;
            }
            else
            {
                _iconFlags &= ~IconFlag.Hovered;
            }
            
            if (State.HasFlag(UiComponentState.Pressed))
            {
                _iconFlags |= IconFlag.Pressed;
            }
            else
            {
                _iconFlags &= ~IconFlag.Pressed;
            }
        }
    }
}
