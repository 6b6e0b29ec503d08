/*
 * Global flags; InstantActions makes actions in progress complete immediately.
 */
namespace Shared;

public static class Cheats
{
    public static bool IgnorePlacingRequirements;
    public static bool InstantActions;
}
