/*
 * Returns a FontStashSharp font for a given render scale.
 */
using FontStashSharp;

namespace Calratec.Graphics.Fonts;

public interface IFontProvider
{
    SpriteFontBase GetRenderFont(float scale);
}
