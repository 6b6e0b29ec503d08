namespace Shared.Combat;

/// <summary>
/// Higher values outrank lower ones; None equal to -1 ranks below Default.
/// </summary>
public enum EntityAttachPriority
{
    None = -1,
    Default = 0,
    PlayerOrNpc = 1,
    MagicSteal = 2,
    Boss = 3,
    // The same values under the names that the client uses.
    Manual = PlayerOrNpc
}
