/*
 * Loads binary BMFont descriptors into FontStashSharp StaticSpriteFont objects. The public fields
 * are static readonly initializers, so all five fonts load when the type is first touched, and
 * Globals.ContentPath and Globals.ContentManager must be ready by then. Any load error surfaces as
 * a TypeInitializationException. LoadBitMapFont reads the .fnt file, and FromBitmapFont turns its
 * pages, characters and kerning pairs into textures, glyphs and kern advances.
 */
using FontStashSharp;
using Cyotek.Drawing.BitmapFont;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using System.Linq;

namespace Calratec.Graphics.Fonts;

public static class PixelSpriteFont
{
    #region local

    static StaticSpriteFont LoadBitMapFont(string fontName)
    {
        BitmapFont newFont = new BitmapFont();
        // The name maps to a path: for example, "arial" reads ContentPath + "/fonts/arial.fnt".
        newFont.LoadBinary(File.OpenRead(Globals.ContentPath + "/fonts/" + fontName + ".fnt"));
        StaticSpriteFont font = FromBitmapFont(newFont);
        // Falls back to '?' only if the font sets no default character and actually contains a '?'
        // glyph. Otherwise DefaultCharacter stays unset.
        if (!font.DefaultCharacter.HasValue && font.Glyphs.ContainsKey('?'))
            font.DefaultCharacter = '?';
        return font;
    }

    static StaticSpriteFont FromBitmapFont(BitmapFont bmFont)
    {
        // Each page image loads through the content manager as "fonts/" plus its file name without
        // the extension. The array index equals the page number, which TexturePage uses below.
        Texture2D[] textures = bmFont.Pages.Select(page => Globals.ContentManager.Load<Texture2D>("fonts/" + Path.GetFileNameWithoutExtension(page.FileName))).ToArray();
        StaticSpriteFont font = new StaticSpriteFont(bmFont.LineHeight, bmFont.LineHeight);

        // Both Id and Codepoint are the character code, and writing by codepoint means a repeated
        // code keeps the last glyph.
        foreach (Character fontChar in bmFont.Characters.Values.OrderBy(c => c.Char))
        {
            var glyph = new FontGlyph()
            {
                Id = fontChar.Char,
                Codepoint = fontChar.Char,
                TextureOffset = new(fontChar.X, fontChar.Y),
                Size = new(fontChar.Width, fontChar.Height),
                RenderOffset = new(fontChar.XOffset, fontChar.YOffset),
                XAdvance = fontChar.XAdvance,
                Texture = textures[fontChar.TexturePage]
            };

            font.Glyphs[glyph.Codepoint] = glyph;
        }

        // Each kerning pair stores its advance adjustment for the pair of characters in that
        // order.
        foreach (var i in bmFont.Kernings)
            font.SetGlyphKernAdvance(i.Key.FirstCharacter, i.Key.SecondCharacter, i.Value);

        return font;
    }
    #endregion

    public static readonly StaticSpriteFont Adventurer = LoadBitMapFont("adventurer");
    public static readonly StaticSpriteFont ArialPixel = LoadBitMapFont("arialpixel");
    public static readonly StaticSpriteFont Arial = LoadBitMapFont("arial");
    public static readonly StaticSpriteFont Calibri = LoadBitMapFont("calibri");
    public static readonly StaticSpriteFont Courier = LoadBitMapFont("courier");
}
