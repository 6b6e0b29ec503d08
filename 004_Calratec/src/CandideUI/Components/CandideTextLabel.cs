/*
 * Displays one piece of rich text in one of a fixed set of font styles. The text can wrap to the
 * arranged width or be shortened with an ellipsis to fit. Any property that changes layout calls
 * InvalidateMeasure, which this class overrides so it also reloads the font from TextStyle.
 * InternalMeasure then lays out either the full text or a shortened copy built by
 * ApplyAutoEllipsis, and InternalDraw draws whichever layout the last measure left. If the text
 * throws while laying out, a plain error message takes its place, so a bad command string shows on
 * screen instead of breaking layout.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Calratec.Database;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using FontStashSharp;
using FontStashSharp.Interfaces;
using FontStashSharp.RichText;
using Calratec.CandideUI.Text;
using Calratec.CandideUI.Text.Renderables;
using Calratec.CalratecUI;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using Calratec.UserSettings;
using Microsoft.Xna.Framework;
using Shared.Text;
using Color = Microsoft.Xna.Framework.Color;

namespace Calratec.CandideUI.Components;

public class CandideTextLabel : CandideUiElement
{
    /// <summary>
    /// Half-transparent black, the starting value of ShadowColor that is passed to DrawRichText.
    /// </summary>
    public static readonly Color DefaultShadowColor = new Color(Color.Black, 0.5f);

    public CandideTextStyle TextStyle
    {
        get => _textStyle;
        set
        {
            // The style picks the font, so a new one is measured again (which also looks up the
            // font); an unchanged value skips both.
            if (value == _textStyle)
                return;
            _textStyle = value;
            InvalidateMeasure();
        }
    }

    public TextHorizontalAlignment TextAlign
    {
        get => _textAlign;
        set
        {
            if (_textAlign == value)
                return;

            _textAlign = value;
            InvalidateMeasure();
        }
    }

    // -----
    // Text
    // -----
    public StringId StringId
    {
        get => _stringId;
        set
        {
            // Compares by Id only. A new id pulls its translation through the Text setter, which
            // remeasures only when the translated string differs.
            if (_stringId.Id == value.Id)
                return;

            _stringId = value;
            Text = _stringId.GetTranslation();
        }
    }

    public string Text
    {
        get => _richText.Text;
        set
        {
            if (_richText.Text == value)
                return;

            _richText.Text = value;

            InvalidateMeasure();
        }
    }

    public AutoEllipsisMethod AutoEllipsisMethod
    {
        get => _autoEllipsisMethod;
        set
        {
            if (value == _autoEllipsisMethod)
                return;

            _autoEllipsisMethod = value;

            InvalidateMeasure();
        }
    }

    public bool Wrap
    {
        get => _wrap;
        set
        {
            if (value == _wrap)
                return;
            _wrap = value;
            InvalidateMeasure();
        }
    }

    public string AutoEllipsisString
    {
        get => _autoEllipsisString;
        set
        {
            if (value == _autoEllipsisString)
                return;

            _autoEllipsisString = value;

            InvalidateMeasure();
        }
    }

    /// <summary>
    /// None draws the full layout. Any other value makes InternalMeasure build _autoEllipsisText,
    /// and Word also moves the cut back to a space.
    /// </summary>
    protected AutoEllipsisMethod _autoEllipsisMethod = AutoEllipsisMethod.None;

    protected string _autoEllipsisString = "...";

    /// <summary>
    /// Shortened layout from the last measure. It stays unset until a measure runs with a method
    /// other than None.
    /// </summary>
    protected RichTextLayout _autoEllipsisText;

    /// <summary>
    /// Commands are off so an exception message is drawn as literal text instead of being parsed
    /// again.
    /// </summary>
    protected readonly RichTextLayout _errorText = new()
    {
        SupportsCommands = false
    };

    /// <summary>
    /// Set by a measure whose text failed to lay out, so the error text is drawn in its place.
    /// </summary>
    protected bool _measureFailed;

    /// <summary>
    /// Shared by every label's _richText. An image named i_ plus a name becomes a small icon looked
    /// up by that name. k_ plus a PlayerKeyAction name becomes the player's current key binding.
    /// Any other name loads as a texture, including a k_ name that fails to parse or has no
    /// binding. Font names parse case-insensitively as a CandideTextStyle and fall back to Main.
    /// </summary>
    private static readonly RichTextSettings Settings = new()
    {
        ImageResolver = s =>
        {
            if (s.StartsWith("i_"))
            {
                return new RenderableIcon(IconDataBase.GetIconOrMissing(s[2..]).GetIcon(IconFlag.Small));
            }

            if (s.StartsWith("k_") && Enum.TryParse(s[2..], out PlayerKeyAction playerKey) &&
                GameUserSettings.ControlsUserSettings.KeybindMap.TryGetValue(playerKey, out var keyBind))
            {
                return new KeyBindingRenderable(SuperKeybind.FromPlayerKeybind(keyBind));
            }

            return new RenderableCandideTexture(Content.Texture(s));
        },
        FontResolver = s =>
            Enum.TryParse<CandideTextStyle>(s, true, out var style) ? GetFont(style) : GetFont(CandideTextStyle.Main)
    };

    /// <summary>
    /// When set, a rectangle of this color is drawn behind the full measured text before the text
    /// itself.
    /// </summary>
    public Color? HighlightColor = null;
    public Color TextColor = StyleHelper.ColorItemWhite;
    public Color DisabledTextColor = StyleHelper.ColorItemGray;
    public Color ShadowColor = DefaultShadowColor;
    /// <summary>
    /// Passed to DrawRichText as maxChars; the default int.MaxValue draws every character.
    /// </summary>
    public int MaxChars = int.MaxValue;
    protected readonly RichTextLayout _richText = new(Settings)
    {
        SupportsCommands = true,
    };

    private bool _wrap;
    private TextHorizontalAlignment _textAlign;
    private StringId _stringId;

    private CandideTextStyle _textStyle;

    public CandideTextLabel()
    {
        // Loads the font for the default style so a label can be measured before any property is
        // set.
        InvalidateStyle();
    }

    public override void InvalidateMeasure()
    {
        base.InvalidateMeasure();
        // Re-reading the font here is what makes a TextStyle change take effect, since every
        // layout-changing setter routes through this method.
        InvalidateStyle();
    }

    /// <summary>
    /// Maps each style to its render font. A value outside the listed styles throws
    /// ArgumentOutOfRangeException, both here and in InternalDraw.
    /// </summary>
    private static SpriteFontBase GetFont(CandideTextStyle style)
    {
        return style switch
        {
            CandideTextStyle.Main => FontManager.OculiTabular.RenderFont,
            CandideTextStyle.MainBold => FontManager.OculiBold.RenderFont,
            CandideTextStyle.MainSmall => FontManager.OculiSmall.RenderFont,
            CandideTextStyle.MainBig => FontManager.Oculi.RenderFont,
            CandideTextStyle.Title => FontManager.OculiDisplay.RenderFont,
            CandideTextStyle.TitleBold => FontManager.OculiDisplayBold.RenderFont,
            CandideTextStyle.Subtitle => FontManager.OculiSubtitle.RenderFont,
            CandideTextStyle.ItemStackText => FontManager.OculiTabularOutline.RenderFont,
            CandideTextStyle.MainOutline => FontManager.OculiOutline.RenderFont,
            CandideTextStyle.TitleOutline => FontManager.OculiDisplayOutline.RenderFont,
            CandideTextStyle.MainItalic => FontManager.OculiItalic.RenderFont,
            CandideTextStyle.MainBoldItalic => FontManager.OculiBoldItalic.RenderFont,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    private void InvalidateStyle()
    {
        _richText.Font = GetFont(_textStyle);
    }

    public override void Update(GameTime gameTime)
    {
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // Empty or null text draws nothing, not even the highlight.
        if (_richText.Text == null || string.IsNullOrEmpty(_richText.Text))
            return;

        var color = TextColor;
        var colorEnabled = true;

        // A disabled label uses DisabledTextColor and also ignores inline color commands (set
        // below), so the whole text appears in that color.
        if (!Enabled)
        {
            colorEnabled = false;
            color = DisabledTextColor;
        }

        // _autoEllipsisText is only set by InternalMeasure, so a shortening method needs a measure
        // pass before the first draw; a text that failed to lay out draws its error text.
        var toDraw = _measureFailed ? _errorText : _autoEllipsisMethod == AutoEllipsisMethod.None ? _richText : _autoEllipsisText;

        toDraw.IgnoreColorCommand = !colorEnabled;

        var actualBounds = ActualBounds;
        var xPos = actualBounds.X;
        
        // xPos is the anchor DrawRichText aligns against: the left edge, middle or right edge of
        // the bounds. Bounds at X 100 and 200 wide give 100, 200 or 300.
        if (TextAlign == TextHorizontalAlignment.Center)
            xPos += actualBounds.Width / 2;
        else if (TextAlign == TextHorizontalAlignment.Right)
            xPos += actualBounds.Width;

        // The highlight is sized from the full text (or the error text), not the shortened layout.
        var stringMeasure = (_measureFailed ? _errorText : _richText).Measure(null);

        var offset = Vector2.Zero;

        // Every listed style falls through unchanged, so offset stays zero; an unlisted value
        // throws.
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
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        var textPos = new Vector2(xPos, actualBounds.Y);

        if (HighlightColor != null)
        {
            var highlightPos = textPos;
            // The rectangle starts at the text's left edge, so it moves back from the anchor by
            // half or all of the measured width. A 60-wide text centered at 200 starts at 170;
            // right-aligned at 200 it starts at 140.
            switch (TextAlign)
            {
                case TextHorizontalAlignment.Left:
                    break;
                case TextHorizontalAlignment.Center:
                    highlightPos -= new Vector2(stringMeasure.X / 2f, 0);
                    break;
                case TextHorizontalAlignment.Right:
                    highlightPos -= new Vector2(stringMeasure.X, 0);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            context.DrawRectangle(highlightPos, stringMeasure.X, stringMeasure.Y, HighlightColor.Value);
        }

        textPos += offset;
        context.DrawRichText(toDraw, textPos, color, ShadowColor, maxChars: MaxChars, horizontalAlignment: TextAlign);
    }

    protected static string BuildRtlError(Exception ex)
    {
        return "RTL Error: " + ex.Message;
    }
    
    /// <summary>
    /// The result is the laid-out size. When wrapping, the available width is the wrap limit;
    /// otherwise null gives a single unbroken layout.
    /// </summary>
    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        var width = availableSize.X;
        var height = availableSize.Y;

        Vector2 measure;
        // Cleared on each pass, so a text that lays out again after an error goes back to drawing
        // normally.
        _measureFailed = false;

        if (_autoEllipsisMethod != AutoEllipsisMethod.None)
        {
            try
            {
                _autoEllipsisText = ApplyAutoEllipsis(width, height);
                measure = _autoEllipsisText.Measure(_wrap ? (int)width : null).ToVector2();

            }
            catch (Exception exception)
            {
                _measureFailed = true;
                // The error text takes the current font so its size matches what the label would
                // have shown.
                _errorText.Font = _richText.Font;
                _errorText.Text = BuildRtlError(exception);
                measure = _errorText.Measure(_wrap ? (int)width : null).ToVector2();
            }
        }
        else
        {
            try
            {
                measure = _richText.Measure(_wrap ? (int)width : null).ToVector2();
            }
            catch (Exception exception)
            {
                _measureFailed = true;
                _errorText.Font = _richText.Font;
                _errorText.Text = BuildRtlError(exception);
                measure = _errorText.Measure(_wrap ? (int)width : null).ToVector2();
            }
        } 

        // Height is never below one font line, so an empty label still reserves a line of space.
        if (measure.Y < _richText.Font.LineHeight)
        {
            measure.Y = _richText.Font.LineHeight;
        }

        return measure;
    }

    /// <summary>
    /// Returns _richText itself when the full text already fits both width and height. Otherwise it
    /// binary-searches the longest prefix that fits with AutoEllipsisString appended. The search
    /// measures on a scratch copy so _richText keeps its own text.
    /// </summary>
    private RichTextLayout ApplyAutoEllipsis(float width, float height)
    {
        var fullMeasure = _richText.Measure(_wrap ? (int)width : null);

        if (fullMeasure.X <= width && fullMeasure.Y <= height)
        {
            // Text doesn't require ellipsis...
            return _richText;
        }

        var originalText = _richText.Text;

        var measureText = new RichTextLayout
        {
            Text = _richText.Text,
            Font = _richText.Font,
            VerticalSpacing = _richText.VerticalSpacing,
            Width = _richText.Width,
            CalculateGlyphs = _richText.CalculateGlyphs,
            SupportsCommands = _richText.SupportsCommands,
        };

        Vector2 GetMeasure()
        {
            return measureText.Measure(_wrap ? (int)width : null).ToVector2();
        }

        // Searches prefix lengths from 0 to the full length. For a 10-character text the first
        // probe is 5, then 8 if 5 fit, or 2 if it did not.
        var left = 0;                       // Minimum bound
        var right = originalText.Length;    // Maximum bound
        var mid = 0;                        // Will be later assigned searched index

        while (left <= right)
        {
            mid = left + (right - left) / 2;
            measureText.Text = originalText.Substring(0, mid) + AutoEllipsisString;
            
            var measure = GetMeasure();
            
            // A width within 0.1 of the limit that also fits the height counts as an exact fit and
            // ends the search early.
            if (Math.Abs(measure.X - width) < 0.1f && measure.Y <= height)
                break;

            if (measure.X > width || measure.Y > height)
            {
                right = mid - 1;
            }
            else
            {
                left = mid + 1;
            }
        }

        // mid holds the last probed length when the loop ends.
        var newText = originalText.Substring(0, mid);

        // Word mode pulls the cut back to the last space at or before mid. For "Hello big world"
        // with mid 11, the space at 9 is found. If "Hello big " plus the ellipsis is narrower than
        // width the space is kept, giving "Hello big "; otherwise the cut is "Hello big".
        if (AutoEllipsisMethod == AutoEllipsisMethod.Word)
        {
            try
            {
                // No space, or a space only at index 0, leaves the binary-search cut unchanged. If
                // this lookup throws ArgumentOutOfRangeException, the catch keeps that cut as
                // well.
                var lastSpace = originalText.LastIndexOf(' ', mid);

                // A space was found; is not first...
                if (lastSpace > 0)
                {
                    var indexSelected = lastSpace;
                    measureText.Text = originalText.Substring(0, lastSpace + 1) + AutoEllipsisString;

                    if (GetMeasure().X < width)
                        indexSelected++;
                    
                    newText = originalText.Substring(0, indexSelected);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // In the case of an error, simply use the previous calculated positions...
            }
        }

        // The chosen prefix with the ellipsis appended becomes the layout stored in
        // _autoEllipsisText.
        return new RichTextLayout
        {
            Text = newText + AutoEllipsisString,
            Font = _richText.Font,
            VerticalSpacing = _richText.VerticalSpacing,
            Width = _richText.Width
        };
    }

    public override void InternalArrange()
    {
        base.InternalArrange();

        // Wrapped text is laid out at the arranged width; unwrapped text gets no width limit.
        _richText.Width = _wrap ? ActualBounds.Width : default(int?);
    }
}
