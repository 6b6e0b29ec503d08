using Shared.Text;

namespace Shared.Models.Gods;

/// <summary>
///     Data for an unlockable worship option. If <see cref="RequirementForId" /> is set, there is an unlock path built
///     between them.
///     It will either have a Reward, a world ordinance or a blessing.
/// </summary>
public class WorshipUnlock
{
    public required string Id;
    public required string GodId;
    public required StringId Name;
    public string? IconId;

    public int WorshipPointCost;

    public string? RewardId;
    public string? RequirementForId;
    public string? RequiredId;

    /// <summary>
    /// Placement values are required at creation.
    /// </summary>
    public required int TierRow;
    public required int UiColumn;

    public bool Locked;

    /// <summary>
    /// Instances can only be created inside this assembly.
    /// </summary>
    internal WorshipUnlock()
    {
    }
}
