using System.Text;
using Shared.Aura.Args;

namespace Shared.Models.Auras;

/// <summary>
/// Definition of an entity aura. GetStateArgs builds fresh args each time the aura is applied;
/// AuraTypeId picks the aura class that runs it.
/// </summary>
public class EntityAuraInfo
{
    public string Id = string.Empty;
    public Func<ApplyAuraContext, AbstractAuraArgs> GetStateArgs = static _ => new SimpleAuraArgs();
    public string AuraTypeId = string.Empty;
    public string AuraStatusTypeId = string.Empty;
    public string? InstanceTypeId;
    public string? AuraDisplayId;
    public bool IsBuff;
    public AuraTrigger AuraTriggers;
    /// <summary>
    /// Most stacks the aura can hold; 0 means 1.
    /// </summary>
    public int StackableAmount;
    public bool RemoveIfNoOwner;
    public bool DoNotSave;

    /// <summary>
    /// Writes the description of the args this aura would be applied with.
    /// </summary>
    public void GetTextDescription(StringBuilder sb, ApplyAuraContext? context)
    {
        GetStateArgs(context ?? default).GetDescriptionText(sb, context);
    }
}
