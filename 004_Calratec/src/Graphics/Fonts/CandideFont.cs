using FontStashSharp;
using FontStashSharp.Interfaces;
using FontStashSharp.Rasterizers.StbTrueTypeSharp;

namespace Calratec.Graphics.Fonts;

/// <summary>
/// A text font that keeps its identity while FontManager rebuilds it: its FontSystem (the faces
/// and glyph atlas) and FontProvider (sizes) are replaced, and RenderFont is always the font at the
/// interface's text scale.
/// </summary>
public class CandideFont : IDisposable
{
    public FontSystem FontSystem;
    public IFontProvider FontProvider;

    public SpriteFontBase RenderFont => FontProvider.GetRenderFont(FontManager.TextScale);

    public void Dispose()
    {
        FontSystem?.Dispose();
    }
}

/// <summary>
/// How glyphs are turned from the rasterizer's coverage into coloured pixels: plain white glyphs,
/// or white glyphs in a black outline of a given thickness (a square reach, or a round one that
/// fades at its rim for the high-quality outline).
/// </summary>
public static class CandideGlyphRenderers
{
    public static readonly GlyphRenderer Default = (input, output, options) =>
    {
        var size = options.Size.X * options.Size.Y;
        for (var i = 0; i < size; i++)
        {
            WritePixel(output, i, 255, input[i], options.PremultiplyAlpha);
        }
    };

    public static GlyphRenderer Outline(int thickness) => (input, output, options) => RenderOutline(input, output, options, thickness, false);

    public static GlyphRenderer OutlineHq(int thickness) => (input, output, options) => RenderOutline(input, output, options, thickness, true);

    /// <summary>
    /// Each pixel's outline is the strongest coverage within thickness of it (in a circle, fading
    /// over its last pixel, when round); the glyph's own coverage paints white over the black.
    /// </summary>
    private static void RenderOutline(byte[] input, byte[] output, GlyphRenderOptions options, int thickness, bool round)
    {
        var width = options.Size.X;
        var height = options.Size.Y;
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                var outline = 0f;
                for (var dy = -thickness; dy <= thickness; dy++)
                {
                    var sy = y + dy;
                    if (sy < 0 || sy >= height) continue;
                    for (var dx = -thickness; dx <= thickness; dx++)
                    {
                        var sx = x + dx;
                        if (sx < 0 || sx >= width) continue;
                        var weight = 1f;
                        if (round)
                        {
                            var distance = MathF.Sqrt(dx * dx + dy * dy);
                            if (distance > thickness + 1) continue;
                            weight = Math.Clamp(thickness + 1 - distance, 0f, 1f);
                        }

                        outline = MathF.Max(outline, input[sy * width + sx] * weight);
                    }
                }

                var fill = input[y * width + x];
                var alpha = (byte)MathF.Max(outline, fill);
                // Black where only the outline reaches, white inside the glyph.
                var shade = alpha == 0 ? (byte)0 : (byte)(255 * fill / alpha);
                WritePixel(output, y * width + x, shade, alpha, options.PremultiplyAlpha);
            }
        }
    }

    private static void WritePixel(byte[] output, int pixel, byte shade, byte alpha, bool premultiply)
    {
        var value = premultiply ? (byte)(shade * alpha / 255) : shade;
        output[pixel * 4] = value;
        output[pixel * 4 + 1] = value;
        output[pixel * 4 + 2] = value;
        output[pixel * 4 + 3] = alpha;
    }
}

/// <summary>
/// The settings of a CandideFontLoader: how many pixels of room each glyph gets on every side
/// (for outlines), and the rasterizer's oversampling.
/// </summary>
public struct CandideFontLoaderSettings
{
    public int EffectAmount;
    public int KernelWidth;
    public int KernelHeight;
}

/// <summary>
/// Loads fonts with the stb rasterizer, every glyph given EffectAmount pixels of empty room on
/// each side, so an outline drawn around it is not cut off.
/// </summary>
public class CandideFontLoader(CandideFontLoaderSettings settings) : IFontLoader
{
    public IFontSource Load(byte[] data)
    {
        var source = new StbTrueTypeSharpLoader(new StbTrueTypeSharpSettings
        {
            KernelWidth = settings.KernelWidth,
            KernelHeight = settings.KernelHeight,
        }).Load(data);
        return new PaddedFontSource(source, settings.EffectAmount);
    }

    private sealed class PaddedFontSource(IFontSource source, int padding) : IFontSource
    {
        public void GetMetricsForSize(float fontSize, out int ascent, out int descent, out int lineHeight)
        {
            source.GetMetricsForSize(fontSize, out ascent, out descent, out lineHeight);
        }

        public int? GetGlyphId(int codepoint) => source.GetGlyphId(codepoint);

        public void GetGlyphMetrics(int glyphId, float fontSize, out int advance, out int x0, out int y0, out int x1, out int y1)
        {
            source.GetGlyphMetrics(glyphId, fontSize, out advance, out x0, out y0, out x1, out y1);
            x0 -= padding;
            y0 -= padding;
            x1 += padding;
            y1 += padding;
        }

        /// <summary>
        /// The glyph goes inside the padding of the larger bitmap.
        /// </summary>
        public void RasterizeGlyphBitmap(int glyphId, float fontSize, byte[] buffer, int startIndex, int outWidth, int outHeight, int outStride)
        {
            var innerWidth = Math.Max(0, outWidth - 2 * padding);
            var innerHeight = Math.Max(0, outHeight - 2 * padding);
            if (innerWidth == 0 || innerHeight == 0) return;
            source.RasterizeGlyphBitmap(glyphId, fontSize, buffer, startIndex + padding * outStride + padding, innerWidth, innerHeight, outStride);
        }

        public int GetGlyphKernAdvance(int previousGlyphId, int glyphId, float fontSize) => source.GetGlyphKernAdvance(previousGlyphId, glyphId, fontSize);

        public void Dispose() => source.Dispose();
    }
}
