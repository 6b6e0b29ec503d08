/*
 * Draws input-method candidate strings in a single numbered row, with each entry on a black
 * backing rectangle padded by 6 pixels per scale step.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.UserSettings;
using DorleZa.Shared.Graphics;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;

namespace Calratec.CandideUI.ImmediateUi;

public static class ImmediateIMECandidatesText
{
    private const int MaxWidth = 350;
    public static void Draw(UiRenderContext context, string[] candidates, SpriteFontBase font, Vector2 position, Color textColor)
    {
        var pos = position;
        var width = 0;
        
        var sideMargin = 16 * CandideUiSystem.Scale;
        var bgMargin = 3 * 2 * CandideUiSystem.Scale;
        
        for (var index = 0; index < candidates.Length; index++)
        {
            var candidate = candidates[index];
            var text = $"{index + 1}. {candidate}";
            var size = ImmediateCandideTextLabel.Measure(font, text);
            // Stops at the first candidate that would push the summed text widths past 350 pixels
            // times the UI scale; later candidates are dropped even if they are shorter. The gaps
            // between entries are not counted toward this limit.
            if (size.X + width > MaxWidth * CandideUiSystem.Scale)
                break;
            
            // An entry's x offset is the summed width of the earlier texts plus 16 pixels per
            // scale step for each earlier entry.
            var offset = pos + new Vector2(width + sideMargin * index, 0);
            
            context.DrawRectangle(offset - new Vector2(bgMargin), size.X + bgMargin * 2, size.Y + bgMargin * 2, Color.Black, 0);
            ImmediateCandideTextLabel.Draw(context, font, text, 
                offset,
                textColor);
            
            width += (int)size.X;
        }
    }

    /// <summary>
    /// Draw does not use this method; it returns the icon width plus a 2-per-scale gap plus the
    /// text width, and the taller of the two heights.
    /// </summary>
    public static Vector2 Measure(IconFlag flags, SpriteFontBase font, string text)
    {
        var margin = 2 * CandideUiSystem.Scale;
        var iconSize = ImmediateCandideIcon.Measure(flags);
        var size = ImmediateCandideTextLabel.Measure(font, text);
        return  new Vector2(margin + iconSize.X + size.X, Math.Max(iconSize.Y, size.Y));
    }
}
