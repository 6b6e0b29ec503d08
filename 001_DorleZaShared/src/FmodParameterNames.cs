/*
 * FMOD audio parameter names. Transition is the only one.
 */
namespace DorleZa.Shared;

public static class FmodParameterNames
{
    public const string Transition = "Transition";
}
