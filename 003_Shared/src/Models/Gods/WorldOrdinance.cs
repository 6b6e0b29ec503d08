/*
 * Describes a world ordinance with its localized texts, an optional icon and god, and stat
 * modifications keyed by string.
 */
using Shared.Models.Stats;
using Shared.Text;

namespace Shared.Models.Gods;

public class WorldOrdinance
{
    public required string Id;
    public StringId Name;
    public StringId Description;
    public string? IconId;
    public string? GodId;

    public Dictionary<string, StatModificationData>? Stats;
}
