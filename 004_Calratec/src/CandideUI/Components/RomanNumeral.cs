/*
 * Draws a numeral from 1 to 12 as a single sprite frame. It picks the small or medium sheet by
 * variant, and the white-outline sheet when WhiteOutline is set. Number selects the frame (frame =
 * Number − 1) and triggers a re-measure. InternalMeasure returns a fixed width for each numeral,
 * so layouts fit the glyph's real width, and multiplies it by the UI scale. Values outside 1–12
 * tint the element red at half opacity. Update is empty because the element has no per-frame
 * state.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components;

public class RomanNumeral : CandideUiElement
{
    private readonly RomanNumeralVariant _variant;
    public bool WhiteOutline;
    private int _number;

    public int Number
    {
        get => _number;
        set
        {
            if (_number == value)
            {
                return;
            }

            _number = value;
            // The out-of-range value is still stored and re-measured; it is only marked visually.
            if (_number is > 12 or < 1)
            {
                Background = Color.Red;
                Opacity = 0.5f;
            }

            // Re-measuring is needed because the width depends on the numeral; without it the
            // layout would keep the previous numeral's width.
            InvalidateMeasure();
        }
    }

    /// <summary>
    /// These sheets are static, so all instances share a single load of each sheet.
    /// </summary>
    private static readonly SpriteSheet SmallSheet = Content.SpriteSheet("media/interface/roman_numerals_16px_1", 16 * 2, 16, Vector2.Zero);
    private static readonly SpriteSheet SmallSheetWhite = Content.SpriteSheet("media/interface/roman_numerals_16px_2", 16 * 2, 16, Vector2.Zero);
    private static readonly SpriteSheet MediumSheet = Content.SpriteSheet("media/interface/roman_numerals_24px_1", 20 * 2 + 8, 20, Vector2.Zero);
    private static readonly SpriteSheet MediumSheetWhite = Content.SpriteSheet("media/interface/roman_numerals_24px_2", 20 * 2 + 8, 20, Vector2.Zero);

    public RomanNumeral(RomanNumeralVariant variant)
    {
        _variant = variant;
    }

    public override void Update(GameTime gameTime)
    {
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // The frame index is zero-based, so Number 4 draws frame 3.
        var ix = _number - 1;
        switch (_variant)
        {
            case RomanNumeralVariant.Small:
                // WhiteOutline is read only at draw time, and measuring ignores it, so switching
                // outlines needs no re-measure.
                if (WhiteOutline)
                {
                    context.DrawSprite(SmallSheetWhite, ix, Vector2.Zero, Vector2.One, 0, false);
                }
                else
                {
                    context.DrawSprite(SmallSheet, ix, Vector2.Zero, Vector2.One, 0, false);
                }

                break;
            case RomanNumeralVariant.Medium:
                if (WhiteOutline)
                {
                    context.DrawSprite(MediumSheetWhite, ix, Vector2.Zero, Vector2.One, 0, false);
                }
                else
                {
                    context.DrawSprite(MediumSheet, ix, Vector2.Zero, Vector2.One, 0, false);
                }

                break;
            default:
                // Only Small and Medium are handled; any other variant throws here and in
                // InternalMeasure.
                throw new ArgumentOutOfRangeException();
        }
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        Vector2 size;
        switch (_variant)
        {
            case RomanNumeralVariant.Small:
                // Small widths at scale 1 are 16 by default, 18 for 4, 6, 9, 10 and 11, 21 for 7
                // and 12, and 24 for 8; the height is always 16.
                switch (_number)
                {
                    case 4:
                        size = new Vector2(18, 16);
                        break;
                    case 6:
                        size = new Vector2(18, 16);
                        break;
                    case 9:
                        size = new Vector2(18, 16);
                        break;
                    case 10:
                        size = new Vector2(18, 16);
                        break;
                    case 11:
                        size = new Vector2(18, 16);
                        break;
                    case 7:
                        size = new Vector2(21, 16);
                        break;
                    case 12:
                        size = new Vector2(21, 16);
                        break;
                    case 8:
                        size = new Vector2(24, 16);
                        break;
                    default:
                        size = new Vector2(16, 16);
                        break;
                }
                break;
            case RomanNumeralVariant.Medium:
                // Medium widths are 24 by default, 25 for 7 and 12, and 29 for 8; the height is
                // always 20.
                switch (_number)
                {
                    case 7:
                        size = new Vector2(25, 20);
                        break;
                    case 12:
                        size = new Vector2(25, 20);
                        break;
                    case 8:
                        size = new Vector2(29, 20);
                        break;
                    default:
                        size = new Vector2(24, 20);
                        break;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // For example, Small 8 at UI scale 2 measures 48 by 32.
        return size * CandideUiSystem.Scale;
    }
}
