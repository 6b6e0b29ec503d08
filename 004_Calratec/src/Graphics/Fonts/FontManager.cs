/*
 * Builds and registers every named CandideFont used by the interface text. InvalidateFonts clears
 * the byte cache, disposes and forgets the registered fonts, then gives each static font a fresh
 * FontStashSharp FontSystem with its renderer settings. It passes each font to SetupFont, which
 * loads the glyph sources in fallback order, hooks atlas overflow, attaches a size provider and
 * registers the font by name. GetFontBytes reads each font file at most once per rebuild, because
 * several fonts share files. Initialize performs the first build, and changing FontScale repeats
 * it.
 */
using Calratec;
using Calratec.Graphics.Fonts;
using DorleZa.Shared.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using static Calratec.CandideEngine;
using FontStashSharp.Interfaces;

namespace Calratec.Graphics.Fonts;

public static class FontManager
{
    /// <summary>
    /// Keys ignore case, so two paths that differ only in letter case share one entry. The cache is
    /// emptied at both the start and the end of InvalidateFonts, so it lives only for one rebuild.
    /// </summary>
    private static readonly Dictionary<string, byte[]> FontDataCache = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The glyph-support flags are read only inside SetupFont, so a change takes effect only at the
    /// next InvalidateFonts.
    /// </summary>
    public static bool AddJapaneseGlyphSupport = false;
    public static bool AddKoreanGlyphSupport = false;
    /// <summary>
    /// This flag is private, starts true, and nothing in this class changes it, so the Chinese
    /// fallback fonts are added to every font.
    /// </summary>
    private static bool _addChineseGlyphSupport = true;
    public static bool UpscaleText = true;
    private static int _fontScale = 1;
    /// <summary>
    /// Setting the current value returns early and avoids a full rebuild. Any other value disposes
    /// and rebuilds every font through InvalidateFonts.
    /// </summary>
    public static int FontScale { get => _fontScale; set { if (value == _fontScale) return; _fontScale = value; InvalidateFonts(); } }

    public static float TextScale { get => Globals.InterfaceScale; }

    /// <summary>
    /// A null path means that extension is skipped. SetupFont adds the file only when the path is
    /// non-null, and nothing in this class assigns either path.
    /// </summary>
    private static string _simSunExtBPath = null;
    private static string _simSunExtGPath = null;

    /// <summary>
    /// The registry is keyed by font name. On every rebuild it is disposed and refilled with the
    /// same static instances below.
    /// </summary>
    private static readonly Dictionary<string, CandideFont> Fonts = [];

    /// <summary>
    /// These static instances are never replaced. InvalidateFonts only swaps their FontSystem and
    /// FontProvider, so references held elsewhere remain usable across rebuilds.
    /// </summary>
    public static readonly CandideFont Arial = new();
    /// <summary>
    /// The PTSerif backup files are added right after each primary font and supply glyphs the
    /// primary lacks.
    /// </summary>
    private const string BackUpFontRegular = "Content/fonts/PTSerif/PTSerif-Regular.ttf";
    private const string BackUpFontBold = "Content/fonts/PTSerif/PTSerif-Bold.ttf";
    private const string BackUpFontItalic = "Content/fonts/PTSerif/PTSerif-Italic.ttf";
    private const string BackUpFontBoldItalic = "Content/fonts/PTSerif/PTSerif-BoldItalic.ttf";
    public static readonly CandideFont ArialOutline = new();

    public static readonly CandideFont OculiSmall = new();
    public static readonly CandideFont Oculi = new();
    public static readonly CandideFont OculiItalic = new();
    public static readonly CandideFont OculiTabular = new();
    public static readonly CandideFont OculiBold = new();
    public static readonly CandideFont OculiBoldItalic = new();
    public static readonly CandideFont OculiOutline = new();
    public static readonly CandideFont OculiDoubleOutline = new();
    public static readonly CandideFont OculiTabularOutline = new();
    public static readonly CandideFont OculiItalicTabularOutline = new();
    public static readonly CandideFont OculiDisplay = new();
    public static readonly CandideFont OculiDisplayBold = new();
    public static readonly CandideFont OculiDisplayOutline = new();
    public static readonly CandideFont OculiDisplayDoubleOutline = new();
    public static readonly CandideFont OculiSubtitle = new();

    /// <summary>
    /// The projection is lazy: it reads the live dictionary whenever it is enumerated. Enumerating
    /// it while InvalidateFonts runs would therefore see the registry part-cleared or changing.
    /// </summary>
    public static IEnumerable<(string name, CandideFont font)> GetFontsList => Fonts.Select(valuePair => (valuePair.Key, valuePair.Value));

    public static void Initialize()
    {
        InvalidateFonts();
    }

    /// <summary>
    /// The order matters. Old fonts are disposed and the registry emptied before new FontSystem
    /// objects are assigned. Otherwise the dispose loop would reach fonts that were already
    /// rebuilt.
    /// </summary>
    public static void InvalidateFonts()
    {
        // Clearing the cache first forces font files to be read from disk again on each rebuild.
        FontDataCache.Clear();
        foreach (KeyValuePair<string, CandideFont> valuePair in Fonts)
        {
            valuePair.Value.Dispose();
        }

        Fonts.Clear();

        #region Arial
        // Arial is the only font here with a FontResolutionFactor of 1. Every other font uses 2.
        Arial.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 1,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(Arial, "Arial", "Content/fonts/Arial.ttf", BackUpFontRegular, 14);

        // The outline variants combine an Outline or OutlineHq glyph renderer with a
        // CandideFontLoader whose EffectAmount differs per font. This one uses the same file as
        // Arial, so GetFontBytes returns the cached bytes.
        ArialOutline.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Outline(4),
                FontLoader = new CandideFontLoader(
                    new()
                    {
                        EffectAmount = 2,
                        KernelHeight = 2,
                        KernelWidth = 2,
                    })
            });

        SetupFont(ArialOutline, "ArialOutline", "Content/fonts/Arial.ttf", BackUpFontRegular, 14);
        #endregion
        #region OculiSmall
        OculiSmall.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        // OculiSmall uses the tabular file at base size 11, smaller than the size-16 Oculi text
        // fonts.
        SetupFont(OculiSmall,
            "OculiSmall",
            "Content/fonts/oculi/oculi_text/OculiText-Regular-Tabular.otf",
            BackUpFontRegular,
            11,
            false);
        #endregion
        #region Oculi
        Oculi.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(Oculi, "Oculi", "Content/fonts/oculi/oculi_text/OculiText-Regular.otf", BackUpFontRegular, 16, false);

        #endregion
        #region OculiItalic
        OculiItalic.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(OculiItalic,
            "OculiItalic",
            "Content/fonts/oculi/oculi_text/OculiText-RegularItalic.otf",
            BackUpFontItalic,
            16,
            false);
        #endregion
        #region OculiOutline
        // OculiOutline uses EffectAmount 8, while the other Outline(4) fonts use 2 or 4.
        OculiOutline.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Outline(4),
                FontLoader = new CandideFontLoader(
                    new()
                    {
                        EffectAmount = 8,
                        KernelHeight = 2,
                        KernelWidth = 2,
                    })
            });

        SetupFont(OculiOutline, "OculiOutline", "Content/fonts/oculi/oculi_text/OculiText-Regular.otf", BackUpFontRegular, 16, false);
        #endregion
        #region OculiDoubleOutline
        // The double-outline fonts are the only ones that use OutlineHq(8), paired with
        // EffectAmount 6.
        OculiDoubleOutline.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.OutlineHq(8),
                FontLoader = new CandideFontLoader(
                    new()
                    {
                        EffectAmount = 6,
                        KernelHeight = 2,
                        KernelWidth = 2,
                    })
            });

        SetupFont(OculiDoubleOutline,
            "OculiDoubleOutline",
            "Content/fonts/oculi/oculi_text/OculiText-Regular.otf",
            BackUpFontRegular,
            16,
            false);
        #endregion
        #region OculiTabular
        OculiTabular.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(OculiTabular,
            "OculiTabular",
            "Content/fonts/oculi/oculi_text/OculiText-Regular-Tabular.otf",
            BackUpFontRegular,
            16,
            false);
        #endregion
        #region OculiBold
        OculiBold.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(OculiBold, "OculiBold", "Content/fonts/oculi/oculi_text/OculiText-Bold.otf", BackUpFontBold, 16, true);
        #endregion
        #region OculiBoldItalic
        OculiBoldItalic.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(OculiBoldItalic,
            "OculiBoldItalic",
            "Content/fonts/oculi/oculi_text/OculiText-BoldItalic.otf",
            BackUpFontBoldItalic,
            16,
            true);
        #endregion
        #region OculiTabularOutline
        OculiTabularOutline.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Outline(4),
                FontLoader = new CandideFontLoader(
                    new()
                    {
                        EffectAmount = 4,
                        KernelHeight = 2,
                        KernelWidth = 2,
                    })
            });

        SetupFont(OculiTabularOutline,
            "OculiTabularOutline",
            "Content/fonts/oculi/oculi_text/OculiText-Regular-Tabular.otf",
            BackUpFontRegular,
            16,
            false);
        #endregion
        #region OculiItalicTabularOutline
        OculiItalicTabularOutline.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Outline(4),
                FontLoader = new CandideFontLoader(
                    new()
                    {
                        EffectAmount = 4,
                        KernelHeight = 2,
                        KernelWidth = 2,
                    })
            });

        SetupFont(OculiItalicTabularOutline,
            "OculiItalicTabularOutline",
            "Content/fonts/oculi/oculi_text/OculiText-RegularItalic-Tabular.otf",
            BackUpFontItalic,
            16,
            false);
        #endregion
        #region OculiDisplay
        // The display family uses the small-caps display file at base size 22, except
        // OculiSubtitle below, which uses size 12.
        OculiDisplay.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(OculiDisplay,
            "OculiDisplay",
            "Content/fonts/oculi/oculi_display/OculiDisplay-Regular-smcp.otf",
            BackUpFontRegular,
            22,
            false);
        #endregion
        #region OculiDisplayBold
        OculiDisplayBold.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(OculiDisplayBold,
            "OculiDisplayBold",
            "Content/fonts/oculi/oculi_display/OculiDisplay-Bold.otf",
            BackUpFontBold,
            22,
            true);
        #endregion
        #region OculiDisplayOutline
        OculiDisplayOutline.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Outline(4),
                FontLoader = new CandideFontLoader(
                    new()
                    {
                        EffectAmount = 4,
                        KernelHeight = 2,
                        KernelWidth = 2,
                    })
            });

        SetupFont(OculiDisplayOutline,
            "OculiDisplayOutline",
            "Content/fonts/oculi/oculi_display/OculiDisplay-Regular-smcp.otf",
            BackUpFontRegular,
            22,
            false);
        #endregion
        #region OculiDisplayDoubleOutline
        OculiDisplayDoubleOutline.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.OutlineHq(8),
                FontLoader = new CandideFontLoader(
                    new()
                    {
                        EffectAmount = 6,
                        KernelHeight = 2,
                        KernelWidth = 2,
                    })
            });

        SetupFont(OculiDisplayDoubleOutline,
            "OculiDisplayDoubleOutline",
            "Content/fonts/oculi/oculi_display/OculiDisplay-Regular-smcp.otf",
            BackUpFontRegular,
            22,
            false);
        #endregion
        #region OculiSubtitle
        OculiSubtitle.FontSystem = new FontStashSharp.FontSystem(
            new()
            {
                KernelHeight = 2,
                KernelWidth = 2,
                FontResolutionFactor = 2,
                GlyphRenderer = CandideGlyphRenderers.Default
            });

        SetupFont(OculiSubtitle, "OculiSubtitle", "Content/fonts/oculi/oculi_display/OculiDisplay-Regular-smcp.otf", BackUpFontRegular, 12);
        #endregion

        // Clearing again at the end drops the cache's references to the font bytes, so they are
        // not kept between rebuilds.
        FontDataCache.Clear();
    }

    /// <summary>
    /// Sources are added in priority order: the primary file, then the backup, then the optional
    /// Korean, Japanese and Chinese fonts. FontStashSharp looks glyphs up in that order, so an
    /// earlier source wins whenever more than one has a glyph.
    /// </summary>
    private static void SetupFont(CandideFont font, string fontName, string fontPath, string backupPath, float baseSize = 11, bool bold = false)
    {
        var fontSystem = font.FontSystem;
        // Resetting clears any glyphs already rendered into the atlas before the sources are
        // added.
        fontSystem.Reset();
        fontSystem.AddFont(GetFontBytes(fontPath));
        fontSystem.AddFont(GetFontBytes(backupPath));

        if (AddKoreanGlyphSupport)
        {
            fontSystem.AddFont(GetFontBytes("Content/fonts/Yeongdeok Blueroad.ttf"));
        }

        if (AddJapaneseGlyphSupport)
        {
            fontSystem.AddFont(GetFontBytes("Content/fonts/KleeOne/KleeOne-SemiBold.ttf"));
        }

        if (_addChineseGlyphSupport)
        {
            fontSystem.AddFont(GetFontBytes("Content/fonts/LXGWWenKaiGB-Regular.ttf"));

            // SimSun and extensions, add when found
            fontSystem.AddFont(GetFontBytes("Content/fonts/SIMSUN.ttf"));
            // The SimSun extension files are added only after a path has been set. They come last,
            // so they are consulted only for glyphs no earlier source has.
            if (_simSunExtBPath != null)
                fontSystem.AddFont(GetFontBytes(_simSunExtBPath));
            if (_simSunExtGPath != null)
                fontSystem.AddFont(GetFontBytes(_simSunExtGPath));
        }

        // A FontSystem is created fresh for each font on every rebuild, so each one gets this
        // handler exactly once. A full atlas only logs a warning and resets, and the glyphs are
        // then rendered again as they are needed.
        fontSystem.CurrentAtlasFull += (e, a) =>
        {
            WarningHelper.Warning("Filled " + fontName + " texture atlas, resetting...");
            fontSystem.Reset();
        };

        // The provider keeps baseSize, so callers ask for a scale rather than a pixel size.
        font.FontProvider = new FontSystemFontProvider(
            fontSystem,
            baseSize);

        // The indexer overwrites, so a repeated name replaces the earlier entry instead of
        // throwing.
        Fonts[fontName] = font;
    }

    /// <summary>
    /// Returns the shared array for the path. For example, Oculi, OculiOutline and
    /// OculiDoubleOutline all name OculiText-Regular.otf, so the file is read once and the same
    /// bytes go to all three.
    /// </summary>
    private static byte[] GetFontBytes(string path)
    {
        if (FontDataCache.TryGetValue(path, out var data))
        {
            return data;
        }

        data = File.ReadAllBytes(path);
        FontDataCache.Add(path, data);
        return data;
    }
}

/// <summary>
/// Converts a relative scale into a concrete font size. With BaseSize 16 and scale 1.5,
/// GetRenderFont asks the FontSystem for size 24.
/// </summary>
public class FontSystemFontProvider(
    FontStashSharp.FontSystem fontSystem,
    float baseSize) : IFontProvider
{
    public readonly FontStashSharp.FontSystem FontSystem = fontSystem;
    public readonly float BaseSize = baseSize;
    public FontStashSharp.SpriteFontBase GetRenderFont(float scale)
    {
        return FontSystem.GetFont(BaseSize * scale);
    }
}
