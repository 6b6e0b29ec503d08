namespace Shared.Models.Gods;

/// <summary>
/// Whether an offering asks for items or for resources.
/// </summary>
public enum OfferingRequirementType
{
    Items,
    Resources,
    // The same values under the names that the client uses.
    Item = Items,
    Money = Resources
}
