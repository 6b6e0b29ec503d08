using System.Text.Json.Serialization;
using Shared.Helpers;
using Shared.Models.Stats;

namespace Shared.Models.Spells;

/// <summary>
/// All fields default to false or zero when unset, so MinimumTimeBetweenHits starts at zero.
/// </summary>
public struct ProjectileBaseArgs
{
    /// <summary>
    /// E.g. for tornado spell. Disables automatically disabling when not moved anymore.
    /// </summary>
    public bool AttachProjectileToEntity;
    public bool IgnoreTerrain;
    public float MinimumTimeBetweenHits;
}
