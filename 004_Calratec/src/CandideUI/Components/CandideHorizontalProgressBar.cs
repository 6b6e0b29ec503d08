/*
 * Draws a horizontal progress bar in layers: a background frame, a fill built from a start cap, a
 * stretched middle and an end cap in the sprites picked by Style, and an overlay frame on top.
 * When disabled, it draws only the inactive frame. Progress sets the fill width: values above 1
 * give the full track, and values at or below 0 draw no fill. The single child, if any, is drawn
 * last, above the bar, whether or not the bar is enabled.
 */
using System;
using Calratec.CandideUI.Containers;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components
{
    public class CandideHorizontalProgressBar : CandideUiContainerSingleItem
    {
        /// <summary>
        /// Frame sheets drawn with DrawSprite9Box: SheetBg goes under the fill, SheetOver over it,
        /// and InactiveSheet alone when the bar is disabled.
        /// </summary>
        internal static readonly SpriteSheet SheetOver = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_over", 6, 6);
        internal static readonly SpriteSheet SheetBg = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_bg", 6, 6);
        internal static readonly SpriteSheet InactiveSheet = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_inactive", 6, 6);
        
        /// <summary>
        /// Each style has a middle sheet and start and end caps. The layout math always measures
        /// the Normal caps (FillSheetHorizontalStart and FillSheetHorizontalEnd), so styled caps
        /// must share their sizes to line up.
        /// </summary>
        internal static readonly SpriteSheet FillSheetFull = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill");
        internal static readonly SpriteSheet FillSheetHorizontalEnd = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_end");
        internal static readonly SpriteSheet FillSheetHorizontalStart = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_start");
        internal static readonly SpriteSheet FillSheetFullGreen = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_green");
        internal static readonly SpriteSheet FillSheetHorizontalEndGreen = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_end_green");
        internal static readonly SpriteSheet FillSheetHorizontalStartGreen = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_start_green");
        internal static readonly SpriteSheet FillSheetFullRed = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_red");
        internal static readonly SpriteSheet FillSheetHorizontalEndRed = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_end_red");
        internal static readonly SpriteSheet FillSheetHorizontalStartRed = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_start_red");
        internal static readonly SpriteSheet FillSheetFullFlat = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_flat");
        internal static readonly SpriteSheet FillSheetHorizontalEndFlat = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_end_flat");
        internal static readonly SpriteSheet FillSheetHorizontalStartFlat = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_start_flat");
        
        /// <summary>
        /// Fraction of the track to fill. Values above 1 give the full track, and zero or negative
        /// values draw no fill.
        /// </summary>
        public float Progress {get;set;}

        const int TileSize = 6;
        public HorizontalProgressBarStyle Style;
        
        /// <summary>
        /// Maps Style to the sheet for the stretched middle of the fill. A value outside the four
        /// known styles throws, and the same holds for the start and end lookups below.
        /// </summary>
        static SpriteSheet GetFillSpriteSheet(HorizontalProgressBarStyle style)
        {
            switch (style)
            {
                case HorizontalProgressBarStyle.Normal:
                    return FillSheetFull;
                case HorizontalProgressBarStyle.Green:
                    return FillSheetFullGreen;
                case HorizontalProgressBarStyle.Red:
                    return FillSheetFullRed;
                case HorizontalProgressBarStyle.Flat:
                    return FillSheetFullFlat;
                default:
                    throw new ArgumentOutOfRangeException(nameof(style), style, null);
            }
        }
        
        static SpriteSheet GetEndSpriteSheet(HorizontalProgressBarStyle style)
        {
            switch (style)
            {
                case HorizontalProgressBarStyle.Normal:
                    return FillSheetHorizontalEnd;
                case HorizontalProgressBarStyle.Green:
                    return FillSheetHorizontalEndGreen;
                case HorizontalProgressBarStyle.Red:
                    return FillSheetHorizontalEndRed;
                case HorizontalProgressBarStyle.Flat:
                    return FillSheetHorizontalEndFlat;
                default:
                    throw new ArgumentOutOfRangeException(nameof(style), style, null);
            }
        }
        
        static SpriteSheet GetStartSpriteSheet(HorizontalProgressBarStyle style)
        {
            switch (style)
            {
                case HorizontalProgressBarStyle.Normal:
                    return FillSheetHorizontalStart;
                case HorizontalProgressBarStyle.Green:
                    return FillSheetHorizontalStartGreen;
                case HorizontalProgressBarStyle.Red:
                    return FillSheetHorizontalStartRed;
                case HorizontalProgressBarStyle.Flat:
                    return FillSheetHorizontalStartFlat;
                default:
                    throw new ArgumentOutOfRangeException(nameof(style), style, null);
            }
        }
        public CandideHorizontalProgressBar()
        {
            Height = 20;
        }

        protected override void InternalDraw(UiRenderContext context)
        {
            var border = BorderBounds;
            var width = border.Width;
            var fullHeight = border.Height;
            
            var position = border.Location.ToVector2();

            if (Enabled)
            {
                // Insets the fill by one unscaled pixel on every side so it sits inside the frame
                // border.
                var padding = new Vector2(1, 1) * CandideUiSystem.Scale;

                // The track is the width minus both paddings minus room for the end cap, which is
                // drawn after fillWidth. For example, at scale 2 with width 200 and a 3-pixel end
                // sprite: 200 - 4 - 6 = 190, so Progress 0.5 gives 95.
                var fillWidth = Progress > 1 ? width - padding.X * 2 - FillSheetHorizontalEnd.SpriteWidth * CandideUiSystem.Scale : (width - padding.X * 2 - FillSheetHorizontalEnd.SpriteWidth * CandideUiSystem.Scale) * Progress;
                var fillHeight = fullHeight - padding.Y * 2;

                // The background is drawn first so the fill and the overlay that follow cover it.
                context.DrawSprite9Box(width, fullHeight, SheetBg, position);

                if (fillWidth > 0)
                {
                    var fillPosition = position + padding;
                    var startWidth = FillSheetHorizontalStart.SpriteWidth * CandideUiSystem.Scale;
                    
                    // When the fill is narrower than the start cap, only part of the cap is drawn.
                    // The source rectangle keeps ceil(fillWidth / Scale) unscaled columns, so
                    // fillWidth 5 at scale 2 keeps 3 columns.
                    if (fillWidth < startWidth)
                    {
                        var actualStartWidth = (int)MathF.Ceiling(fillWidth / CandideUiSystem.Scale);
                        // A horizontal repeat of 1 and a vertical factor of fillHeight over the
                        // scaled sprite height stretch the cap to the full fill height.
                        context.DrawSpriteRepeating(GetStartSpriteSheet(Style), new Rectangle(0, 0, actualStartWidth, FillSheetHorizontalStart.SpriteHeight), fillPosition, Vector2.One, 1, fillHeight / (FillSheetHorizontalStart.SpriteHeight * CandideUiSystem.Scale));
                        context.DrawSpriteRepeating(GetEndSpriteSheet(Style), FillSheetHorizontalEnd.GetFrame(0), fillPosition + new Vector2(fillWidth + actualStartWidth, 0), Vector2.One, 1, fillHeight / (FillSheetHorizontalEnd.SpriteHeight * CandideUiSystem.Scale));
                    }
                    else
                    {
                        // The middle starts right after the start cap and ends at fillWidth, where
                        // the end cap is drawn, so the three pieces meet without overlapping.
                        context.DrawSpriteHorizontalBox(fillWidth - startWidth, fillHeight, GetFillSpriteSheet(Style), fillPosition + new Vector2(startWidth, 0));
                        context.DrawSpriteRepeating(GetStartSpriteSheet(Style), FillSheetHorizontalStart.GetFrame(0), fillPosition, Vector2.One, 1, fillHeight / (FillSheetHorizontalStart.SpriteHeight * CandideUiSystem.Scale));
                        context.DrawSpriteRepeating(GetEndSpriteSheet(Style), FillSheetHorizontalEnd.GetFrame(0), fillPosition + new Vector2(fillWidth, 0), Vector2.One, 1, fillHeight / (FillSheetHorizontalEnd.SpriteHeight * CandideUiSystem.Scale));
                    }
                }
                
                // The overlay frame is drawn after the fill so its border covers the fill's edges.
                context.DrawSprite9Box(width, fullHeight, SheetOver, position);
            }
            else
            {
                context.DrawSprite9Box(width, fullHeight, InactiveSheet, position);
            }
            
            
            Child?.Draw(context);
        }
    }
}
