using System.Diagnostics;

namespace Calratec;

/// <summary>
/// Looks at an exception and the process for signs that the game was patched or is being
/// debugged, so that such errors are neither reported nor shown.
/// </summary>
public static class TamperChecker
{
    public enum StackTraceState
    {
        NotTampered,
        LikelyModified,
        LikelyDebugging,
        LikelyMaliciouslyModified,
        LikelyMaliciouslyModifiedOrDebugging,
    }

    /// <summary>
    /// Frames of the common runtime patching libraries and loaders.
    /// </summary>
    private static readonly string[] PatcherMarkers = ["Harmony", "MonoMod", "BepInEx", "MelonLoader"];

    /// <summary>
    /// A method of the game rewritten at run time shows up as a dynamic method in the trace.
    /// </summary>
    private const string RewrittenMethodMarker = "DMD<";

    public static StackTraceState IsGameLikelyTamperedWith(Exception exception)
    {
        string trace = exception.ToString();
        bool rewritten = trace.Contains(RewrittenMethodMarker, StringComparison.Ordinal);
        bool patched = rewritten || PatcherMarkers.Any(marker => trace.Contains(marker, StringComparison.Ordinal));
        bool debugging = Debugger.IsAttached;

        if (rewritten && debugging) return StackTraceState.LikelyMaliciouslyModifiedOrDebugging;
        if (rewritten) return StackTraceState.LikelyMaliciouslyModified;
        if (debugging) return StackTraceState.LikelyDebugging;
        if (patched) return StackTraceState.LikelyModified;
        return StackTraceState.NotTampered;
    }
}
