using Shared.Aura.Args;

namespace Shared.Models.Auras;

/// <summary>
/// Definition of an aura (a modifier) carried by an item instance.
/// </summary>
public class ItemAura
{
    public string Id = string.Empty;
    public Func<AbstractAuraArgs> GetStateArgs = static () => new SimpleAuraArgs();
    public string AuraTypeId = string.Empty;
    public string? InstanceTypeId;
    public AuraTrigger AuraTriggers;
}
