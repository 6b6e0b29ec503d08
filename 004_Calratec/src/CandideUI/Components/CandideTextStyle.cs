/*
 * Twelve named text styles, from Main at zero to TitleOutline at eleven, covering weights, sizes
 * and outlines.
 */
namespace Calratec.CandideUI.Components;

public enum CandideTextStyle
{
    Main,
    MainItalic,
    MainBold,
    MainBoldItalic,
    Title,
    TitleBold,
    Subtitle,
    ItemStackText,
    MainBig,
    MainSmall,
    MainOutline,
    TitleOutline,
}
