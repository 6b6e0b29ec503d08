/*
 * Describes an offering: its type, a requirement given as a type, an optional id and an amount,
 * and the worship points it rewards.
 */
namespace Shared.Models.Gods;

public class Offering
{
    public required string Id;
    public string? Name;
    public string? IconId;
    public OfferingType Type;
    public OfferingRequirementType RequirementType;
    public string? RequirementId;
    public int RequirementAmount;
    public int WorshipRewardAmount;
}
