/*
 * Draws horizontal value bars with a SpriteBatch in two styles. The DrawFillBar overloads build a
 * bar from end pieces and a stretched middle piece, with fill strips drawn by DrawBar between the
 * background and foreground layers. The DrawFillBar2 overloads draw a background strip, fill
 * strips through DrawBar2 and two 16-pixel end caps. All textures are static readonly fields
 * loaded once when the class is first used. A FillColor value indexes the fill arrays, and
 * EndStyle plus StyleColor index the end-cap arrays. Every fill in one call starts at the same
 * left point, so a later fill covers an earlier one wherever it reaches.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.LegacyUI;

public static class FillBarRenderer
{
    /// <summary>
    /// The integer value of each member is used directly as an index into Fills and Bar2Fills, so
    /// the order here must match both arrays. Fills has only six distinct textures, so White,
    /// DarkRed and Turquoise repeat Yellow, Red and Blue there.
    /// </summary>
    public enum FillColor
    {
        Blue = 0,
        Green,
        Gold,
        Purple,
        Red,
        Yellow,
        White,
        DarkRed,
        Turquoise
    }

    /// <summary>
    /// Sets which point of the bar the given position.X marks: its left edge, its center or its
    /// right edge.
    /// </summary>
    public enum HorizontalAlignment
    {
        Left = 0,
        Center,
        Right
    }

    /// <summary>
    /// Silver is 0 and Gold is 1. The value picks the background texture and, multiplied by 3,
    /// selects the silver or gold half of Bar2EndOptions and EndOffsets.
    /// </summary>
    public enum StyleColor
    {
        Silver,
        Gold
    }

    /// <summary>
    /// Values 0 to 2 are added to StyleColor * 3 to index the six-entry end arrays. For example,
    /// Gold with LaurelsBentOverlap gives 2 + 3 = 5, which selects Bar2Ends3Gold with offset (4,
    /// 0).
    /// </summary>
    public enum EndStyle
    {
        LaurelsStraight,
        LaurelsBent,
        LaurelsBentOverlap
    }

    /// <summary>
    /// Width is given in unscaled pixels and multiplied by scale. Progress and ghostProgress are
    /// clamped to 0..1. A positive ghostProgress draws a gray fill under the main one, so the gray
    /// shows only where the ghost extends past progress.
    /// </summary>
    public static void DrawFillBar(
        SpriteBatch batch, Vector2 position, float width, float progress,
        FillColor fillColor, HorizontalAlignment alignment, float scale, float ghostProgress = 0
    )
    {
        // The 10-pixel minimum is applied before scaling. A width of 4.2 at scale 2 becomes 10 and
        // then 20 screen pixels.
        if (width < 10) width = 10;
        progress = MathHelper.Clamp(progress, 0, 1);
        ghostProgress = MathHelper.Clamp(ghostProgress, 0, 1);
        // Rounding the unscaled width up to a whole number means an integer scale gives a
        // whole-pixel bar width.
        width = MathF.Ceiling(width);

        width *= scale;

        // For example, Center with X = 100 and a scaled width of 40 moves X to 80, and Right moves
        // it to 60.
        if (alignment == HorizontalAlignment.Center)
        {
            position.X -= width / 2;
        }
        else if (alignment == HorizontalAlignment.Right)
        {
            position.X -= width;
        }

        // Position is snapped to whole pixels after alignment, because half-width shifts can leave
        // it between pixels.
        position = Vector2.Round(position);

        // The fill is inset by 3 unscaled pixels on each side. For example, width 20 at scale 2
        // gives 40 pixels, an offset of 6 and a fillWidth of 28.
        var fillOffset = 3 * scale;
        var fillWidth = width - fillOffset * 2;

        // All draws use layer depth 0, so the layering below depends on the batch drawing in call
        // order. The order is background ends, middle background, fills, middle foreground and
        // then foreground ends, so the foreground frames the edges of the fill.
        batch.Draw(LeftEndBackground, position, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        batch.Draw(RightEndBackground, position + new Vector2(width - RightEndBackground.Width * scale, 0), null,
            Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        // The horizontal scale factor is the pixel gap between the two scaled end pieces. The
        // drawn width is that factor times the texture's own width, and the vertical factor is the
        // plain scale.
        batch.Draw(FillBackground, position + new Vector2(LeftEndBackground.Width * scale, 0), null, Color.White, 0f,
            new Vector2(0, 0),
            new Vector2(width - LeftEndBackground.Width * scale - RightEndBackground.Width * scale, scale),
            SpriteEffects.None,
            0);

        // The ghost is drawn first and tinted gray, so the main fill drawn next covers it over
        // their shared length.
        if (ghostProgress > 0)
        {
            DrawBar(batch, position, scale, fillOffset, fillWidth, ghostProgress, fillColor, Color.Gray);
        }

        DrawBar(batch, position, scale, fillOffset, fillWidth, progress, fillColor);


        // The foreground middle piece reuses the exact position and scale of the background middle
        // piece so the two layers line up.
        batch.Draw(FillForeground, position + new Vector2(LeftEndBackground.Width * scale, 0), null, Color.White, 0f,
            new Vector2(0, 0),
            new Vector2(width - LeftEndBackground.Width * scale - RightEndBackground.Width * scale, scale),
            SpriteEffects.None,
            0);

        batch.Draw(LeftEndForeground, position, null, Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        batch.Draw(RightEndForeground, position + new Vector2(width - RightEndForeground.Width * scale, 0), null,
            Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);
    }

    /// <summary>
    /// Unlike the single-bar overload, this overload does not clamp progress values here. DrawBar
    /// clamps each value and skips any value at or below zero.
    /// </summary>
    public static void DrawFillBar(
        SpriteBatch batch, Vector2 position, float width, HorizontalAlignment alignment, float scale,
        float progress1, FillColor fillColor1,
        float progress2, FillColor fillColor2,
        float progress3, FillColor fillColor3,
        float progress4, FillColor fillColor4,
        float progress5, FillColor fillColor5
    )
    {
        if (width < 10) width = 10;
        width = MathF.Ceiling(width);

        width *= scale;

        if (alignment == HorizontalAlignment.Center)
        {
            position.X -= width / 2;
        }
        else if (alignment == HorizontalAlignment.Right)
        {
            position.X -= width;
        }

        position = Vector2.Round(position);

        var fillOffset = 3 * scale;
        var fillWidth = width - fillOffset * 2;

        batch.Draw(LeftEndBackground, position, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        batch.Draw(RightEndBackground, position + new Vector2(width - RightEndBackground.Width * scale, 0), null,
            Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        batch.Draw(FillBackground, position + new Vector2(LeftEndBackground.Width * scale, 0), null, Color.White, 0f,
            new Vector2(0, 0),
            new Vector2(width - LeftEndBackground.Width * scale - RightEndBackground.Width * scale, scale),
            SpriteEffects.None,
            0);

        // The layers draw in argument order from the same left edge. For all five to stay visible,
        // each later progress must be smaller than the one before it; a larger later value hides
        // every earlier one.
        DrawBar(batch, position, scale, fillOffset, fillWidth, progress1, fillColor1);
        DrawBar(batch, position, scale, fillOffset, fillWidth, progress2, fillColor2);
        DrawBar(batch, position, scale, fillOffset, fillWidth, progress3, fillColor3);
        DrawBar(batch, position, scale, fillOffset, fillWidth, progress4, fillColor4);
        DrawBar(batch, position, scale, fillOffset, fillWidth, progress5, fillColor5);

        batch.Draw(FillForeground, position + new Vector2(LeftEndBackground.Width * scale, 0), null, Color.White, 0f,
            new Vector2(0, 0),
            new Vector2(width - LeftEndBackground.Width * scale - RightEndBackground.Width * scale, scale),
            SpriteEffects.None,
            0);

        batch.Draw(LeftEndForeground, position, null, Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        batch.Draw(RightEndForeground, position + new Vector2(width - RightEndForeground.Width * scale, 0), null,
            Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);
    }


    /// <summary>
    /// Works like the five-layer overload with three layers, and the same ordering rule for
    /// visibility applies.
    /// </summary>
    public static void DrawFillBar(
        SpriteBatch batch, Vector2 position, float width, HorizontalAlignment alignment, float scale,
        float progress1, FillColor fillColor1,
        float progress2, FillColor fillColor2,
        float progress3, FillColor fillColor3
    )
    {
        if (width < 10) width = 10;
        width = MathF.Ceiling(width);

        width *= scale;

        if (alignment == HorizontalAlignment.Center)
        {
            position.X -= width / 2;
        }
        else if (alignment == HorizontalAlignment.Right)
        {
            position.X -= width;
        }

        position = Vector2.Round(position);

        var fillOffset = 3 * scale;
        var fillWidth = width - fillOffset * 2;

        batch.Draw(LeftEndBackground, position, null, Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        batch.Draw(RightEndBackground, position + new Vector2(width - RightEndBackground.Width * scale, 0), null,
            Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        batch.Draw(FillBackground, position + new Vector2(LeftEndBackground.Width * scale, 0), null, Color.White, 0f,
            new Vector2(0, 0),
            new Vector2(width - LeftEndBackground.Width * scale - RightEndBackground.Width * scale, scale),
            SpriteEffects.None,
            0);

        DrawBar(batch, position, scale, fillOffset, fillWidth, progress1, fillColor1);
        DrawBar(batch, position, scale, fillOffset, fillWidth, progress2, fillColor2);
        DrawBar(batch, position, scale, fillOffset, fillWidth, progress3, fillColor3);

        batch.Draw(FillForeground, position + new Vector2(LeftEndBackground.Width * scale, 0), null, Color.White, 0f,
            new Vector2(0, 0),
            new Vector2(width - LeftEndBackground.Width * scale - RightEndBackground.Width * scale, scale),
            SpriteEffects.None,
            0);

        batch.Draw(LeftEndForeground, position, null, Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);

        batch.Draw(RightEndForeground, position + new Vector2(width - RightEndForeground.Width * scale, 0), null,
            Color.White,
            0f, Vector2.Zero, scale, SpriteEffects.None, 0);
    }


    /// <summary>
    /// Stretches the chosen fill texture horizontally by fillWidth * progress and vertically by
    /// scale. It places the texture leftOffset to the right of the bar and 2 * scale down. A color
    /// left at its default becomes white, so a fully transparent tint cannot be requested through
    /// this parameter.
    /// </summary>
    private static void DrawBar(SpriteBatch batch, Vector2 position, float scale, float leftOffset, float fillWidth,
        float progress, FillColor fillColor, Color color = default)
    {
        // Zero or negative progress draws nothing and returns before the clamp. The callers' order
        // of layers therefore never gets an empty draw.
        if (progress <= 0) return;
        if (color == default) color = Color.White;

        progress = CandideMathHelper.ClampSafe(progress, 0, 1);
        // The fillColor integer indexes Fills directly, so a value outside 0..8 throws. For
        // example, fillWidth 28 and progress 0.5 give a horizontal scale factor of 14.
        batch.Draw(Fills[(int)fillColor], position + new Vector2(leftOffset, 2 * scale), null, color,
            0f, new Vector2(0, 0), new Vector2(fillWidth * progress, scale), SpriteEffects.None, 0);
    }

    /// <summary>
    /// Works in the DrawFillBar2 style with two layers. Only the first layer takes a caller tint
    /// (color1); the second is drawn with the default white.
    /// </summary>
    public static void DrawFillBar2(
        SpriteBatch batch, Vector2 position, float width, HorizontalAlignment alignment, float scale,
        StyleColor backgroundColor, EndStyle endStyle,
        float progress1, FillColor fillColor1, Color color1,
        float progress2, FillColor fillColor2
    )
    {
        if (width < 10) width = 10;
        width = MathF.Ceiling(width);

        width *= scale;

        if (alignment == HorizontalAlignment.Center)
        {
            position.X -= width / 2;
        }
        else if (alignment == HorizontalAlignment.Right)
        {
            position.X -= width;
        }

        position = Vector2.Round(position);

        var fillOffset = 3 * scale;
        var fillWidth = width - fillOffset * 2;

        // Adds the end style (0..2) to three times the style color (0 or 1). Silver with
        // LaurelsBent gives 1 and Gold with LaurelsStraight gives 3.
        var endStyleIndex = (int)endStyle + (int)backgroundColor * 3;
        var bgTexture = backgroundColor == StyleColor.Gold ? Bar2BackgroundGold : Bar2Background;
        var endTexture = Bar2EndOptions[endStyleIndex];

        // start at end of left end
        position.X += fillOffset;

        // The destination is fillWidth wide by the scaled texture height, and the source rectangle
        // uses the unscaled size. The texture is therefore magnified by scale instead of stretched
        // to fit. For example, fillWidth 28 at scale 2 reads a source 14 pixels wide. ToPoint
        // truncates any fraction.
        var posPoint = position.ToPoint();
        var sizePoint = new Vector2(fillWidth, bgTexture.Height * scale).ToPoint();
        var sizePointUnscaled = new Vector2(fillWidth / scale, bgTexture.Height).ToPoint();
        batch.Draw(bgTexture, new Rectangle(posPoint, sizePoint), new Rectangle(Point.Zero, sizePointUnscaled),
            Color.White);

        // Both casts truncate, so a scale of 1.5 becomes 1 for the DrawBar2 widths and the end-cap
        // offsets.
        var fillWidthInt = (int)fillWidth;
        var scaleInt = (int)scale;

        // Layers draw in order from the same left point, so the second covers the first wherever
        // it reaches.
        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress1, fillColor1, color1);
        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress2, fillColor2);

        // End caps are 16 by 16 source pixels drawn at 16 * scale. The left cap's right edge
        // starts at the fill origin and is then moved by the style's offset times the integer
        // scale. For example, LaurelsBent (1, 0) at scale 2 moves it 2 pixels right.
        var endSizePoint = new Vector2(16 * scale).ToPoint();
        var endSizePointUnscaled = new Vector2(16).ToPoint();
        var endStylePoint = EndOffsets[endStyleIndex];
        var endStylePointScaled = new Point(endStylePoint.X * scaleInt, endStylePoint.Y * scaleInt);
        batch.Draw(endTexture,
            new Rectangle(posPoint + new Point(-endSizePoint.X, 0) + endStylePointScaled, endSizePoint),
            new Rectangle(Point.Zero, endSizePointUnscaled), Color.White);

        // The right cap takes source columns 16..32 of the same texture and starts at the
        // truncated fill end. It uses the offset's X negated and its Y unchanged, so both caps
        // move inward or up by the same amount.
        batch.Draw(endTexture,
            new Rectangle(posPoint + new Point(fillWidthInt, 0) + new Point(-endStylePointScaled.X, endStylePointScaled.Y), endSizePoint),
            new Rectangle(new Point(16, 0), endSizePointUnscaled), Color.White);
    }


    /// <summary>
    /// Works like the two-layer overload with three untinted layers. Later arguments cover earlier
    /// ones over their shared length.
    /// </summary>
    public static void DrawFillBar2(
        SpriteBatch batch, Vector2 position, float width, HorizontalAlignment alignment, float scale,
        StyleColor backgroundColor, EndStyle endStyle,
        float progress1, FillColor fillColor1,
        float progress2, FillColor fillColor2,
        float progress3, FillColor fillColor3
    )
    {
        if (width < 10) width = 10;
        width = MathF.Ceiling(width);

        width *= scale;

        if (alignment == HorizontalAlignment.Center)
        {
            position.X -= width / 2;
        }
        else if (alignment == HorizontalAlignment.Right)
        {
            position.X -= width;
        }

        position = Vector2.Round(position);

        var fillOffset = 3 * scale;
        var fillWidth = width - fillOffset * 2;

        var endStyleIndex = (int)endStyle + (int)backgroundColor * 3;
        var bgTexture = backgroundColor == StyleColor.Gold ? Bar2BackgroundGold : Bar2Background;
        var endTexture = Bar2EndOptions[endStyleIndex];

        // start at end of left end
        position.X += fillOffset;

        var posPoint = position.ToPoint();
        var sizePoint = new Vector2(fillWidth, bgTexture.Height * scale).ToPoint();
        var sizePointUnscaled = new Vector2(fillWidth / scale, bgTexture.Height).ToPoint();
        batch.Draw(bgTexture, new Rectangle(posPoint, sizePoint), new Rectangle(Point.Zero, sizePointUnscaled),
            Color.White);

        var fillWidthInt = (int)fillWidth;
        var scaleInt = (int)scale;

        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress1, fillColor1);
        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress2, fillColor2);
        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress3, fillColor3);

        var endSizePoint = new Vector2(16 * scale).ToPoint();
        var endSizePointUnscaled = new Vector2(16).ToPoint();
        var endStylePoint = EndOffsets[endStyleIndex];
        var endStylePointScaled = new Point(endStylePoint.X * scaleInt, endStylePoint.Y * scaleInt);
        batch.Draw(endTexture,
            new Rectangle(posPoint + new Point(-endSizePoint.X, 0) + endStylePointScaled, endSizePoint),
            new Rectangle(Point.Zero, endSizePointUnscaled), Color.White);

        batch.Draw(endTexture,
            new Rectangle(posPoint + new Point(fillWidthInt, 0) + new Point(-endStylePointScaled.X, endStylePointScaled.Y), endSizePoint),
            new Rectangle(new Point(16, 0), endSizePointUnscaled), Color.White);
    }


    /// <summary>
    /// Works like the three-layer overload with five untinted layers. Index, background and end-cap
    /// steps are the same.
    /// </summary>
    public static void DrawFillBar2(
        SpriteBatch batch, Vector2 position, float width, HorizontalAlignment alignment, float scale,
        StyleColor backgroundColor, EndStyle endStyle,
        float progress1, FillColor fillColor1,
        float progress2, FillColor fillColor2,
        float progress3, FillColor fillColor3,
        float progress4, FillColor fillColor4,
        float progress5, FillColor fillColor5
    )
    {
        if (width < 10) width = 10;
        width = MathF.Ceiling(width);

        width *= scale;

        if (alignment == HorizontalAlignment.Center)
        {
            position.X -= width / 2;
        }
        else if (alignment == HorizontalAlignment.Right)
        {
            position.X -= width;
        }

        position = Vector2.Round(position);

        var fillOffset = 3 * scale;
        var fillWidth = width - fillOffset * 2;

        var endStyleIndex = (int)endStyle + (int)backgroundColor * 3;
        var bgTexture = backgroundColor == StyleColor.Gold ? Bar2BackgroundGold : Bar2Background;
        var endTexture = Bar2EndOptions[endStyleIndex];

        // Moves the origin past the left inset so the background, fills and caps are measured from
        // the fill start.
        position.X += fillOffset;
        var posPoint = position.ToPoint();
        var sizePoint = new Vector2(fillWidth, bgTexture.Height * scale).ToPoint();
        var sizePointUnscaled = new Vector2(fillWidth / scale, bgTexture.Height).ToPoint();
        batch.Draw(bgTexture, new Rectangle(posPoint, sizePoint), new Rectangle(Point.Zero, sizePointUnscaled),
            Color.White);

        var fillWidthInt = (int)fillWidth;
        var scaleInt = (int)scale;

        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress1, fillColor1);
        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress2, fillColor2);
        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress3, fillColor3);
        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress4, fillColor4);
        DrawBar2(batch, scaleInt, fillWidth, sizePoint, sizePointUnscaled, posPoint, progress5, fillColor5);

        var endSizePoint = new Vector2(16 * scale).ToPoint();
        var endSizePointUnscaled = new Vector2(16).ToPoint();
        var endStylePoint = EndOffsets[endStyleIndex];
        var endStylePointScaled = new Point(endStylePoint.X * scaleInt, endStylePoint.Y * scaleInt);
        batch.Draw(endTexture,
            new Rectangle(posPoint + new Point(-endSizePoint.X, 0) + endStylePointScaled, endSizePoint),
            new Rectangle(Point.Zero, endSizePointUnscaled), Color.White);

        batch.Draw(endTexture,
            new Rectangle(posPoint + new Point(fillWidthInt, 0) + new Point(-endStylePointScaled.X, endStylePointScaled.Y), endSizePoint),
            new Rectangle(new Point(16, 0), endSizePointUnscaled), Color.White);
    }

    /// <summary>
    /// Computes the fill width in unscaled pixels and then multiplies it by the integer scale.
    /// Source and destination keep the same ratio, so fill texture pixels stay whole-pixel blocks.
    /// The height is the background texture's height times scale.
    /// </summary>
    private static void DrawBar2(
        SpriteBatch batch, int scale, float fillWidth, Point sizePoint, Point sizePointUnscaled,
        Point posPoint, float progress,
        FillColor fillColor, Color color = default
    )
    {
        // Zero or negative progress draws nothing, and a default color becomes white, as in
        // DrawBar.
        if (progress <= 0) return;
        if (color == default) color = Color.White;
        progress = CandideMathHelper.ClampSafe(progress, 0, 1);

        // Two unscaled pixels are kept out of the proportional part and added back afterwards.
        const int fillWidthMultiplier = 2;
        // For example, fillWidth 28 at scale 2 with progress 0.5 gives ceiling((28 - 4) * 0.5 / 2)
        // = 6. Progress 1 gives 12, and the ceiling rounds any partial pixel up.
        var newFillWidthUnscaled = new Vector2(MathF.Ceiling((fillWidth - fillWidthMultiplier * scale) * progress / scale),
            sizePointUnscaled.Y).ToPoint();
        // Adding the reserved 2 back means any positive progress shows at least 2 unscaled pixels.
        // Full progress gives 12 + 2 = 14, which at scale 2 is exactly the 28-pixel fillWidth.
        newFillWidthUnscaled.X += fillWidthMultiplier;
        var newFillWidth = new Point(newFillWidthUnscaled.X * scale, newFillWidthUnscaled.Y * scale);
        batch.Draw(Bar2Fills[(int)fillColor],
            new Rectangle(posPoint, newFillWidth),
            new Rectangle(Point.Zero, newFillWidthUnscaled), color);
    }


    /// <summary>
    /// Static initializers run in declaration order when the class is first used, so every texture
    /// loads once, before any array that refers to it.
    /// </summary>
    private static readonly Texture2D LeftEndBackground =
        Content.Texture("media/interface/HUD_valuebar/valuebar_end_left_background");

    private static readonly Texture2D LeftEndForeground =
        Content.Texture("media/interface/HUD_valuebar/valuebar_end_left_foreground");

    private static readonly Texture2D RightEndBackground =
        Content.Texture("media/interface/HUD_valuebar/valuebar_end_right_background");

    private static readonly Texture2D RightEndForeground =
        Content.Texture("media/interface/HUD_valuebar/valuebar_end_right_foreground");

    private static readonly Texture2D FillBackground =
        Content.Texture("media/interface/HUD_valuebar/valuebar_middle_stretchpiece_background");

    private static readonly Texture2D FillForeground =
        Content.Texture("media/interface/HUD_valuebar/valuebar_middle_stretchpiece_foreground");

    private static readonly Texture2D FillBlue =
        Content.Texture("media/interface/HUD_valuebar/valuebar_fill_stretchpiece_blue");

    private static readonly Texture2D FillGold =
        Content.Texture("media/interface/HUD_valuebar/valuebar_fill_stretchpiece_gold");

    private static readonly Texture2D FillGreen =
        Content.Texture("media/interface/HUD_valuebar/valuebar_fill_stretchpiece_green");

    private static readonly Texture2D FillPurple =
        Content.Texture("media/interface/HUD_valuebar/valuebar_fill_stretchpiece_purple");

    private static readonly Texture2D FillRed =
        Content.Texture("media/interface/HUD_valuebar/valuebar_fill_stretchpiece_red");

    private static readonly Texture2D FillYellow =
        Content.Texture("media/interface/HUD_valuebar/valuebar_fill_stretchpiece_yellow");


    /// <summary>
    /// Indexed by the FillColor integer, with nine entries for nine members. This array must stay
    /// below the fields it lists, or those fields are still null when it is built.
    /// </summary>
    private static readonly Texture2D[] Fills =
    [
        FillBlue, FillGreen, FillGold, FillPurple, FillRed, FillYellow, FillYellow, FillRed, FillBlue,
    ];

    private static readonly Texture2D Bar2Background =
        Content.Texture("media/interface/hp_bar/hp_bar_background");

    private static readonly Texture2D Bar2BackgroundGold =
        Content.Texture("media/interface/hp_bar/hp_bar_background_gold");

    private static readonly Texture2D Bar2Ends =
        Content.Texture("media/interface/hp_bar/hp_bar_ends");

    private static readonly Texture2D Bar2EndsGold =
        Content.Texture("media/interface/hp_bar/hp_bar_ends_gold");

    private static readonly Texture2D Bar2Ends2 =
        Content.Texture("media/interface/hp_bar/hp_bar_ends_2");

    private static readonly Texture2D Bar2Ends2Gold =
        Content.Texture("media/interface/hp_bar/hp_bar_ends_2_gold");

    private static readonly Texture2D Bar2Ends3 =
        Content.Texture("media/interface/hp_bar/hp_bar_ends_3");

    private static readonly Texture2D Bar2Ends3Gold =
        Content.Texture("media/interface/hp_bar/hp_bar_ends_3_gold");

    private static readonly Texture2D Bar2FillBlue =
        Content.Texture("media/interface/hp_bar/hp_bar_blue");

    private static readonly Texture2D Bar2FillGold =
        Content.Texture("media/interface/hp_bar/hp_bar_pale_orange");

    private static readonly Texture2D Bar2FillGreen =
        Content.Texture("media/interface/hp_bar/hp_bar_green");

    private static readonly Texture2D Bar2FillPurple =
        Content.Texture("media/interface/hp_bar/hp_bar_pink");

    private static readonly Texture2D Bar2FillRed =
        Content.Texture("media/interface/hp_bar/hp_bar_red");

    private static readonly Texture2D Bar2FillYellow =
        Content.Texture("media/interface/hp_bar/hp_bar_yellow");
    
    private static readonly Texture2D Bar2FillWhite =
        Content.Texture("media/interface/hp_bar/hp_bar_white");
    
    private static readonly Texture2D Bar2FillTurquoise =
        Content.Texture("media/interface/hp_bar/hp_bar_turquoise");
    
    private static readonly Texture2D Bar2FillDarkRed =
        Content.Texture("media/interface/hp_bar/hp_bar_dark_red");

    /// <summary>
    /// Has one texture per FillColor in enum order. Gold uses the pale orange asset and Purple the
    /// pink one.
    /// </summary>
    private static readonly Texture2D[] Bar2Fills =
    [
        Bar2FillBlue, Bar2FillGreen, Bar2FillGold, Bar2FillPurple, Bar2FillRed, Bar2FillYellow, Bar2FillWhite, Bar2FillDarkRed, Bar2FillTurquoise
    ];


    /// <summary>
    /// The first three entries are silver and the last three gold, each in EndStyle order. Each
    /// texture holds the left cap in source columns 0..16 and the right cap in columns 16..32.
    /// </summary>
    private static readonly Texture2D[] Bar2EndOptions =
    [
        Bar2Ends, Bar2Ends2, Bar2Ends3,
        Bar2EndsGold, Bar2Ends2Gold, Bar2Ends3Gold,
    ];

    /// <summary>
    /// Unscaled cap offsets share their index with Bar2EndOptions. X moves both caps inward toward
    /// the fill and Y moves both vertically; for example, (0, -1) raises both caps one unscaled
    /// pixel.
    /// </summary>
    private static readonly Point[] EndOffsets =
    [
        new(0, -1), new(1, 0), new(4, 0), new(0, -1), new(1, 0), new(4, 0),
    ];
}
