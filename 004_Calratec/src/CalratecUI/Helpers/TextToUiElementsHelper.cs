/*
 * Turns a marked-up string into a vertical stack of UI elements. Plain text becomes wrapped
 * labels, and $-commands switch to icon, large icon, image, grid or stat-grid modes or change the
 * text color. ParseString resets the shared static state and steps a cursor through the text with
 * CheckIsSpecialSymbol, which either advances the cursor or calls Flush at a command. Flush turns
 * the text between the start index and the cursor into one element for the current mode, places it
 * in the open grid or in the stack, and then skips past the command. All state is static, so
 * concurrent calls would share it.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.Graphics;
using Calratec.Toolkit;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.Helpers;

public static class TextToUiElementsHelper
{
    /// <summary>
    /// Used when no args are passed. UiArgs is a struct, so assigning it to _args copies it, and $C
    /// color changes never alter this default.
    /// </summary>
    private static readonly UiArgs DefaultUiArgs = new()
    {
        TextColor = StyleHelper.TextNormalColor,
        TextStyle = CandideTextStyle.Main
    };

    private const string EndTag = "$r";

    /// <summary>
    /// A grid section opens with $G, separates cells with '|' and rows with a newline, and closes
    /// with $r.
    /// </summary>
    private const string GridTag = "$G";
    private const char GridDividerTag = '|';

    /// <summary>
    /// The text between $I, $L or $M and the closing $r is a medium icon name, a large icon name or
    /// a sprite sheet path.
    /// </summary>
    private const string MediumIconTag = "$I";
    private const string LargeIconTag = "$L";
    private const string ImageTag = "$M";

    /// <summary>
    /// Start of the text not yet turned into an element; Flush moves it up to the cursor.
    /// </summary>
    private static int _startIndex;

    private static CandideVerticalStackPanel _verticalStackPanel;

    /// <summary>
    /// Mode for the next flushed piece of text. Flush resets it to None after each element, so an
    /// icon or image mode covers only one piece.
    /// </summary>
    private static TextToUiMode _mode = TextToUiMode.None;

    /// <summary>
    /// Grid opened by $G or $S, or null. Cells go to the column and row below until $r adds the
    /// grid to the stack.
    /// </summary>
    private static CandideGrid _currentGrid;
    private static int _currentGridColumn;
    private static int _currentGridRow;

    private static UiArgs _args = DefaultUiArgs;

    private enum TextToUiMode
    {
        None,
        IconMode,
        LargeIconMode,
        ImageMode
    }

    /// <summary>
    /// Returns the stack even for empty text, which gives it no children. Example: "Hi $Isword$r!"
    /// gives a label "Hi ", a medium icon "sword" and a label "!".
    /// </summary>
    public static CandideUiElement ParseString(string text, UiArgs? args = null)
    {
        _args = args ?? DefaultUiArgs;
        _currentGrid = null;
        _currentGridColumn = 0;
        _currentGridRow = 0;
        _mode = TextToUiMode.None;
        _verticalStackPanel = new CandideVerticalStackPanel();
        _startIndex = 0;
        // The cursor is static, so it must be reset here or it would keep its value from the
        // previous call.
        _i = 0;
        while (_i < text.Length)
        {
            CheckIsSpecialSymbol(text);
        }

        // Emits any text after the last command.
        Flush(text);

        return _verticalStackPanel;
    }

    /// <summary>
    /// indexOffset is the length of the command just read: 2 for $X, 3 for $Cn, and 1 for a grid
    /// separator. It is added after the element is built, so the command never appears in the next
    /// piece.
    /// </summary>
    private static void Flush(string text, int? indexOffset = null)
    {
        string textPart = text.Substring(_startIndex, _i - _startIndex);
        // Empty pieces, such as the space between two adjacent commands, create no element, but
        // the cursor and start index still advance.
        if (!string.IsNullOrEmpty(textPart))
        {
            CandideUiElement element;
            switch (_mode)
            {
                case TextToUiMode.None:
                {
                    if (_args.TranslatedCenteredTextBoxes)
                    {
                        element = new TranslationCenteredTextLayout
                        {
                            Text = textPart,
                            TextColor = _args.TextColor,
                            TextStyle = _args.TextStyle
                        };
                    }
                    else
                    {
                        element = new CandideTextLabel
                        {
                            Wrap = true,
                            Text = textPart,
                            TextColor = _args.TextColor,
                            TextStyle = _args.TextStyle
                        };
                    }

                    break;
                }
                case TextToUiMode.IconMode:
                {
                    element = new CandideIcon(IconFlag.Medium)
                    {
                        Icon = textPart,
                        Margin = _args.IconMargin
                    };
                    break;
                }
                case TextToUiMode.LargeIconMode:
                {
                    element = new CandideIcon(IconFlag.Large)
                    {
                        Scale = new Vector2(.75f),
                        Icon = textPart,
                        Margin = _args.IconMargin
                    };
                    break;
                }
                case TextToUiMode.ImageMode:
                {
                    // The piece of text is used as the content path of the sprite sheet; the image
                    // shows frame 0, centered.
                    SpriteSheet image = Content.SpriteSheet(textPart);
                    element = new CandideImage { SpriteSheet = image, Frame = 0, HorizontalAlignment = HorizontalAlignment.Center};
                    break;
                }
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }

            _mode = TextToUiMode.None;

            if (_currentGrid != null)
            {
                // Cells of a plain grid are vertically centered; StatGrid cells keep their default
                // alignment.
                if (_currentGrid is not StatGrid)
                {
                    element.VerticalAlignment = VerticalAlignment.Center;
                }
                
                element.GridColumn = _currentGridColumn;
                element.GridRow = _currentGridRow;

                _currentGrid.AddChild(element);
            }
            else
            {
                _verticalStackPanel.AddChild(element);
            }
        }

        if (indexOffset != null)
        {
            _i += indexOffset.Value;
        }

        _startIndex = _i;
    }

    private static int _i = 0;

    private static void CheckIsSpecialSymbol(string text)
    {
        // A '$' that is the final character is read as plain text, since no command letter follows
        // it.
        if (text[_i] == '$' && _i + 1 != text.Length)
        {
            switch (text[_i + 1])
            {
                case 'G':
                    // Text before the tag is flushed into the stack first; opening a second grid
                    // while one is open throws.
                    Flush(text, 2);
                    if (_currentGrid != null)
                    {
                        throw new IxbelioDevelopmentException($"Already in grid mode");
                    }

                    _currentGrid = new CandideGrid()
                    {
                        DefaultColumnProportion = Proportion.Auto
                    };
                    _currentGridColumn = 0;
                    _currentGridRow = 0;

                    break;
                case 'I':
                    Flush(text, 2);
                    // Only a repeated mode with no text in between throws. If text is pending,
                    // Flush has already reset the mode to None.
                    if (_mode == TextToUiMode.IconMode)
                    {
                        throw new IxbelioDevelopmentException("Already in icon mode");
                    }

                    _mode = TextToUiMode.IconMode;
                    break;
                case 'L':
                    Flush(text, 2);
                    if (_mode == TextToUiMode.LargeIconMode)
                    {
                        throw new IxbelioDevelopmentException("Already in large icon mode");
                    }

                    _mode = TextToUiMode.LargeIconMode;
                    break;
                case 'M':
                    Flush(text, 2);
                    if (_mode == TextToUiMode.ImageMode)
                    {
                        throw new IxbelioDevelopmentException("Already in image mode");
                    }

                    _mode = TextToUiMode.ImageMode;
                    break;
                // $S opens a StatGrid instead of a plain grid, with the same column and row reset.
                case 'S':
                    Flush(text, 2);
                    if (_currentGrid != null)
                    {
                        throw new IxbelioDevelopmentException($"Already in grid mode");
                    }

                    _currentGrid = new StatGrid();
                    _currentGridColumn = 0;
                    _currentGridRow = 0;

                    break;
                // An active icon or image mode takes precedence, so inside a grid "$Ia$r" ends
                // only the icon, and a second $r is needed to close the grid and add it to the
                // stack.
                case 'r':
                    if (_mode == TextToUiMode.IconMode)
                    {
                        Flush(text, 2);
                        break;
                    }

                    if (_mode == TextToUiMode.LargeIconMode)
                    {
                        Flush(text, 2);
                        break;
                    }

                    if (_mode == TextToUiMode.ImageMode)
                    {
                        Flush(text, 2);
                        break;
                    }

                    if (_currentGrid != null)
                    {
                        Flush(text, 2);
                        _verticalStackPanel.AddChild(_currentGrid);
                        _currentGrid = null;
                        break;
                    }

                    throw new IxbelioDevelopmentException("Invalid end");
                case 'C':
                    // A $C at the very end only moves the cursor on, so "$C" stays in the final
                    // text.
                    if (_i + 2 == text.Length)
                    {
                        _i++;
                        break;
                    }

                    // The code character is read before Flush skips all three characters.
                    // Preceding text is flushed with the old color, and the new color applies to
                    // later text.
                    char c = text[_i + 2];
                    Flush(text, 3);
                    switch (c)
                    {
                        case '0':
                            _args.TextColor = StyleHelper.TextDisabledColor;
                            break;
                        case '1':
                            _args.TextColor = StyleHelper.TextNormalColor;
                            break;
                        case '2':
                            _args.TextColor = StyleHelper.TextGreenColor;
                            break;
                        case '3':
                            _args.TextColor = StyleHelper.TextBlueColor;
                            break;
                        case '4':
                            _args.TextColor = StyleHelper.TextOrangeColor;
                            break;
                        case '5':
                            _args.TextColor = StyleHelper.TextWarningColor;
                            break;
                        case '6':
                            _args.TextColor = StyleHelper.TextYellowColor;
                            break;
                        case 'U':
                            _args.TextColor = StyleHelper.TextUseGreenColor;
                            break;
                        case 'P':
                            _args.TextColor = StyleHelper.TextPurpleColor;
                            break;
                        // Unknown color codes fall back to the normal color.
                        default:
                            _args.TextColor = StyleHelper.TextNormalColor;
                            break;
                    }

                    break;
                default:
                    // An unknown letter logs a warning and steps past the '$' only, so both
                    // characters remain in the text.
                    WarningHelper.Warning($"Failed to read special text command letter '{text[_i + 1]}'");
                    _i++;
                    break;
            }
        }
        else if (_currentGrid != null)
        {
            // Example: "$Ga|b\nc$r" places a at column 0, row 0, b at column 1, row 0, and c at
            // column 0, row 1. The newline and '|' are dropped by the offset of 1.
            if (text[_i] == '\n')
            {
                Flush(text, 1);
                _currentGridColumn = 0;
                _currentGridRow++;
            }
            else if (text[_i] == GridDividerTag)
            {
                Flush(text, 1);
                _currentGridColumn++;
            }
            else
            {
                _i++;
            }
        }
        else
        {
            _i++;
        }
    }
}

/// <summary>
/// Style settings for the parser. The constructor sets the normal color, the main style and a zero
/// icon margin, while new UiArgs() leaves every field at its default.
/// </summary>
public struct UiArgs
{
    public Microsoft.Xna.Framework.Color TextColor;

    public CandideTextStyle TextStyle;
    public bool TranslatedCenteredTextBoxes;

    public CandideThickness IconMargin;

    public UiArgs(bool useTranslatedCenteredTextBoxes)
    {
        TextColor = StyleHelper.TextNormalColor;
        TextStyle = CandideTextStyle.Main;
        TranslatedCenteredTextBoxes = useTranslatedCenteredTextBoxes;
        IconMargin = CandideThickness.Zero;
    }
}
