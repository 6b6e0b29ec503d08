using Shared.Models.Stats;
using Shared.Text;

namespace Shared.Models.Auras;

/// <summary>
/// Definition of an aura applied to citizens; a Duration of 0 or less never runs out.
/// </summary>
public class CitizenAuraInfo
{
    public string Id = string.Empty;
    public StringId Name;
    public string Icon = string.Empty;
    public CitizenAuraType Type;
    public Dictionary<string, StatModificationData> StatsToAdd = new();
    public bool IsBuff;
    public string? InstanceTypeId;
    public float Duration;
}

/// <summary>
/// One aura on one citizen: the aura's id, the stats it adds and how long it has run.
/// </summary>
public class CitizenAuraModel
{
    public string DataId = string.Empty;
    public CitizenAuraType Type;
    public Dictionary<string, StatModificationData> Stats = new();
    public float Duration;
    public float Timer;

    /// <summary>
    /// Whether the aura's definition is a buff.
    /// </summary>
    public bool IsBuff => Shared.Data.CitizenAuraDatabase.GetAuraOrMissing(DataId).IsBuff;
}
