// Stand-in for the FMOD core sound engine, which no package registry serves: a silent engine. No
// sound device is opened and nothing is heard; the FMOD Studio part (Studio.cs) keeps the state
// that the game reads back.
namespace FMOD;

public enum RESULT
{
    OK,
    /// <summary>The handle is the empty one, or its object was released.</summary>
    ERR_INVALID_HANDLE,
    ERR_FILE_NOTFOUND,
    /// <summary>No event or bus has the path asked for.</summary>
    ERR_EVENT_NOTFOUND,
    /// <summary>No sound output could be started.</summary>
    ERR_OUTPUT_INIT,
}

public static class Error
{
    public static string String(RESULT errcode) => errcode switch
    {
        RESULT.OK => "No errors.",
        RESULT.ERR_INVALID_HANDLE => "An invalid object handle was used.",
        RESULT.ERR_FILE_NOTFOUND => "File not found.",
        RESULT.ERR_EVENT_NOTFOUND => "The requested event, parameter, bus or vca could not be found.",
        RESULT.ERR_OUTPUT_INIT => "Error initializing output device.",
        _ => "Unknown error.",
    };
}

public class FMODException : Exception
{
    public FMODException(string message, RESULT result) : base(message)
    {
        Result = result;
    }

    public RESULT Result { get; }
}

public struct VECTOR
{
    public float x;
    public float y;
    public float z;
}

public struct ATTRIBUTES_3D
{
    public VECTOR position;
    public VECTOR velocity;
    public VECTOR forward;
    public VECTOR up;
}

[Flags]
public enum INITFLAGS
{
    NORMAL = 0,
}

public struct ADVANCEDSETTINGS
{
    /// <summary>The port that FMOD Studio's live update listens on; nothing listens here.</summary>
    public ushort profilePort;
}

/// <summary>
/// The core system under a Studio system.
/// </summary>
public struct System
{
    /// <summary>
    /// Accepted: nothing here is tuned by these settings, and no profiler port is opened.
    /// </summary>
    public RESULT setAdvancedSettings(ref ADVANCEDSETTINGS settings) => RESULT.OK;
}
