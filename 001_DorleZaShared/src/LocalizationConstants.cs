/*
 * Fallback language "en" and the .NET "f" format: full date, short time.
 */
namespace DorleZa.Shared;

public static class LocalizationConstants
{
    public const string DefaultLanguageCodeFallback = "en";

    public const string LongDateStringFormat = "f";
}
