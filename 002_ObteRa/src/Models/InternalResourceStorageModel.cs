using Shared.Models.Items;

namespace ObteRa.Models;

/// <summary>
/// A building's store of construction resources: the amount of each resource it takes (a resource
/// it does not list has no place in it), each up to its maximum, where one is named.
/// </summary>
public class InternalResourceStorageModel
{
    public Guid Id;
    public Dictionary<string, int> ResourceAmounts = new();
    public Dictionary<string, int>? MaximumResourceAmounts;

    public int GetResourceAmount(string resourceId) => ResourceAmounts.GetValueOrDefault(resourceId);

    public int? GetMaximumAmount(string resourceId) => MaximumResourceAmounts != null && MaximumResourceAmounts.TryGetValue(resourceId, out int max) ? max : null;

    /// <summary>
    /// How much more of the resource fits; without a maximum, as much as an int holds.
    /// </summary>
    public int GetSpaceLeft(string resourceId)
    {
        int maximum = MaximumResourceAmounts != null && MaximumResourceAmounts.TryGetValue(resourceId, out int max) ? max : int.MaxValue;
        return Math.Max(0, maximum - GetResourceAmount(resourceId));
    }

    /// <summary>
    /// Whether the resource's amount may change by the (possibly negative) amount: the storage
    /// takes the resource, and the new amount is neither below zero nor above the maximum.
    /// </summary>
    public bool CanAdjustByAmount(string resourceId, int amount)
    {
        return ResourceAmounts.TryGetValue(resourceId, out int current)
            && (amount < 0 ? current + amount >= 0 : amount <= GetSpaceLeft(resourceId));
    }

    public bool CanAdjustByConstructionMaterialsAggregate(Shared.Models.Construction.ConstructionMaterialsAggregate materials)
    {
        return materials.MaterialAmounts.All(material => CanAdjustByAmount(material.Key, material.Value));
    }

    public bool TryAdjustByAmount(string resourceId, int amount)
    {
        if (!CanAdjustByAmount(resourceId, amount))
        {
            return false;
        }

        ResourceAmounts[resourceId] += amount;
        return true;
    }

    /// <summary>
    /// As TryAdjustByAmount, but a resource the storage did not take yet is taken from now on.
    /// </summary>
    public bool TryAddAmountOrRegisterNewResource(string resourceId, int amount)
    {
        ResourceAmounts.TryAdd(resourceId, 0);
        return TryAdjustByAmount(resourceId, amount);
    }

    /// <summary>
    /// Whether no resource is held: a resource the storage takes with no amount of it counts as none.
    /// </summary>
    public bool IsEmpty() => ResourceAmounts.Values.All(amount => amount <= 0);

    /// <summary>
    /// One entry per resource held.
    /// </summary>
    public ResourceAmount[] ToResourceAmountsArray()
    {
        return ResourceAmounts.Where(pair => pair.Value > 0)
            .Select(pair => new ResourceAmount(pair.Key, pair.Value)).ToArray();
    }
}
