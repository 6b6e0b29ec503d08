namespace Shared.Models.Gods;

/// <summary>
/// Whether an offering asks for items or for resources.
/// </summary>
public enum OfferingRequirementType
{
    Items,
    Resources
}
