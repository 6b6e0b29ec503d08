using Shared.Aura.Args;
using Shared.Combat.Spells.Casting;
using Shared.Models.Spells;

namespace Shared.Combat.Spells.Parameters;

public class ActionInProgressSpellArgs
{
    /// <summary>
    /// Event key that reports progress.
    /// </summary>
    public required string InProgressStringKey; // This is the on progress event that is being called;
    public required string OnFinishedSpellCastId; // This is the spell to cast on finished (The child spell)
    public object? OverrideSpellTypeArgs;
    /// <summary>
    /// Progress needed before the finishing spell is cast, as a percentage from 0 to 100.
    /// </summary>
    public float RequiredProgress; // Percentage 0 - 100f
    public string? StartSoundEvent;
}
