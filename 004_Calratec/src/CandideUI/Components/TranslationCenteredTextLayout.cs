/*
 * A text label that squeezes its text to fit instead of overflowing. InternalMeasure compares the
 * natural text width with the available width and stores the ratio as _squishFactor. InternalDraw
 * then picks the error, plain or auto-ellipsis layout, places it by alignment and vertical
 * centring, draws an optional highlight behind it, and scales it horizontally by that factor. Once
 * the factor drops below HorizontalSquishThreshold, it scales in both directions. Measuring must
 * run before drawing for the factor to be current.
 */
using System;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components;

public class TranslationCenteredTextLayout : CandideTextLabel
{
    public TranslationCenteredTextLayout()
    {
    }

    public TranslationCenteredTextLayout(Point expectedSize) : this(expectedSize.X, expectedSize.Y)
    {
    }

    /// <summary>
    /// The height defaults to 18 when only a width is given.
    /// </summary>
    public TranslationCenteredTextLayout(int width, int height = 18) : this()
    {
        Width = width;
        Height = height;
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        var size = base.InternalMeasure(availableSize);
        // The returned size stays the natural one; only drawing is scaled. For example, text 120
        // wide in 90 of available space gives a factor of 0.75.
        if (size.X > availableSize.X)
        {
            _squishFactor = availableSize.X / size.X;
        }
        else
        {
            _squishFactor = 1f;
        }

        return size;
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // Empty text draws nothing, not even the highlight.
        if (string.IsNullOrEmpty(_richText.Text))
            return;

        var color = TextColor;
        var useColorCommands = true;
        // When disabled, the text uses DisabledTextColor and ignores the rich text's color
        // commands, so the whole string takes the disabled color.
        if (!Enabled)
        {
            color = DisabledTextColor;
            useColorCommands = false;
        }

        // A failed measure shows the error text. Otherwise the plain layout is used when
        // auto-ellipsis is off, and the ellipsis layout when it is on.
        var layout = _measureFailed ? _errorText : _autoEllipsisMethod == AutoEllipsisMethod.None ? _richText : _autoEllipsisText;
        layout.IgnoreColorCommand = !useColorCommands;

        var actualBounds = ActualBounds;
        var x = actualBounds.X;
        // x is the anchor passed to DrawRichText together with TextAlign: the left edge, the
        // centre or the right edge of the bounds.
        if (TextAlign == TextHorizontalAlignment.Center)
        {
            x += actualBounds.Width / 2;
        }
        else if (TextAlign == TextHorizontalAlignment.Right)
        {
            x += actualBounds.Width;
        }

        // The highlight size comes from the error or plain text, not from the ellipsis layout.
        var measure = (_measureFailed ? _errorText : _richText).Measure(null);
        var squishOffset = Vector2.Zero;

        int y;
        // Only the listed text styles are supported; any other style throws.
        switch (TextStyle)
        {
            case CandideTextStyle.Main:
            case CandideTextStyle.MainBold:
            case CandideTextStyle.MainSmall:
            case CandideTextStyle.MainBig:
            case CandideTextStyle.Title:
            case CandideTextStyle.TitleBold:
            case CandideTextStyle.Subtitle:
            case CandideTextStyle.ItemStackText:
            case CandideTextStyle.MainOutline:
            case CandideTextStyle.TitleOutline:
            case CandideTextStyle.MainItalic:
            case CandideTextStyle.MainBoldItalic:
                y = actualBounds.Y;
                // The text is centred on the font's line height and rounded up. For example, a
                // height of 18 and a line height of 15 give 9 − 7.5 = 1.5, which rounds to y + 2.
                y += (int)Math.Ceiling(actualBounds.Height / 2f - _richText.Font.LineHeight / 2f);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        Vector2 pos = new(x, y);

        if (HighlightColor != null)
        {
            var highlightPos = pos;
            // pos is the alignment anchor, so the highlight rectangle is moved left by half its
            // width for centred text and by its full width for right-aligned text.
            switch (TextAlign)
            {
                case TextHorizontalAlignment.Center:
                    highlightPos -= new Vector2(measure.X / 2f, 0);
                    break;
                case TextHorizontalAlignment.Right:
                    highlightPos -= new Vector2(measure.X, 0);
                    break;
                case TextHorizontalAlignment.Left:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            context.DrawRectangle(highlightPos, measure.X, measure.Y, HighlightColor.Value);
        }

        if (_squishFactor < 1f)
        {
            // Between the threshold and 1, only the width shrinks and the height stays at full
            // size.
            if (_squishFactor >= HorizontalSquishThreshold)
            {
                pos += squishOffset;
                context.DrawRichText(layout, pos, color, ShadowColor, new Vector2(_squishFactor, 1), 0, true, 0, TextAlign,
                    MaxChars);
            }
            else
            {
                // Below the threshold the height shrinks too, and y moves down to stay centred. At
                // _squishFactor 0.6 the text is drawn at 0.6 by 0.8.
                var squishChange = 1f / HorizontalSquishThreshold;
                // At the default threshold of 0.75 and a factor of 0.6, y moves down by LineHeight
                // × 0.1, for example 2 pixels for a line height of 20.
                pos.Y += _richText.Font.LineHeight / 2f * (1f - _squishFactor * squishChange);

                pos += squishOffset;

                context.DrawRichText(layout, pos, color, ShadowColor, new Vector2(_squishFactor, _squishFactor * squishChange), 0, true, 0,
                    TextAlign, MaxChars);
            }
        }
        else
        {
            // When the text fits, it is drawn unscaled at the anchor position.
            context.DrawRichText(layout, pos, color, ShadowColor, new Vector2(1f, 1), 0, true, 0, TextAlign, MaxChars);
        }
    }

    private float _squishFactor = 1f;

    /// <summary>
    /// This is the squish factor below which the text height also shrinks, by factor ÷ threshold;
    /// it defaults to 0.75 and can be changed per instance.
    /// </summary>
    public float HorizontalSquishThreshold = .75f;
}
