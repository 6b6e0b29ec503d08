/*
 * Three operating systems plus Unknown, visible only inside this assembly.
 */
namespace Calratec.CandideUI.Text.TextCopy;

internal enum Os
{
    Windows,
    Linux,
    MacOsx,
    Unknown
}
